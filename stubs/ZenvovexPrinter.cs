// Stand-in for ZenvovexPrinter, the program that WelviNex installs: it only leaves a trace in its working folder that it ran.
using System;
using System.IO;

class ZenvovexPrinter
{
    static void Main()
    {
        File.AppendAllText("ZenvovexPrinter.ran", DateTime.Now + Environment.NewLine);
    }
}
