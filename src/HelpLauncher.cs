using System;
using System.Diagnostics;
using System.IO;

internal static class HelpLauncher
{
    /// <summary>
    /// Opens the help page that is shipped beside the program in the system's default viewer.
    /// </summary>
    public static void OpenHelpPage()
    {
        Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help.html"));
    }
}
