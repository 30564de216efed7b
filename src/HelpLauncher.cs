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
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help.html");
        // Mono does not hand a document to the desktop's opener: elsewhere than on Windows, the
        // freedesktop opener is started with it.
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            Process.Start(path);
        else
            Process.Start("xdg-open", "\"" + path + "\"");
    }
}
