#!/usr/bin/env bash
# Builds and starts WelviNex in a working folder (default work/) with what it needs from stubs/: Windows (windows.sh),
# and a stand-in for the download server: update.zip holding the stand-in ZenvovexPrinter.exe, with config.txt
# pointing at it (both made only when the folder has no config.txt).
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
work=${1:-$root/work}
mkdir -p "$work" "$root/stubs/bin"
work=$(cd "$work" && pwd)
dotnet build "$root/src" -nologo -v q
mcs -out:"$root/stubs/bin/ZenvovexPrinter.exe" "$root/stubs/ZenvovexPrinter.cs"
bash "$root/stubs/windows.sh" "$work"
if [ ! -f "$work/config.txt" ]; then
  (cd "$root/stubs/bin" && python3 -m zipfile -c "$work/update.zip" ZenvovexPrinter.exe)
  echo "file://$work/update.zip" > "$work/config.txt"
fi
cd "$work"
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a mono "$root/src/bin/Debug/net48/WelviNex.exe"; fi
exec mono "$root/src/bin/Debug/net48/WelviNex.exe"
