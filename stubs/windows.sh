#!/usr/bin/env bash
# Stand-in for Windows under Mono, for the working folder $1: the registry keys that Windows with .NET 4.8 holds
# (HKLM under /etc/mono/registry, HKCU under $HOME/.mono/registry) and drive C:, the install folder with two links
# (see ../shared/NOTES.md: Mono keeps the Windows path as one folder name, Process.Start looks for it from /).
set -eu
work=$(cd "$1" && pwd)
dir='C:\Program Files (x86)\ZenvovexPrinter\'
mkdir -p "/etc/mono/registry/LocalMachine/software/microsoft/net framework setup/ndp/v4.0" \
  "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run" \
  "$work/$dir" "/Program Files (x86)"
ln -sfn "$work/$dir" "/Program Files (x86)/ZenvovexPrinter"
ln -sfn "$dir/ZenvovexPrinter.exe" "$work/${dir}ZenvovexPrinter.exe"
