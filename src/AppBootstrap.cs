/*
 * Starts the Windows Forms message loop with the main window, and reads the program's title,
 * product and company names from its assembly attributes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// The program's start.
/// </summary>
internal static class AppBootstrap
{
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        // Must run before any window is created, so it comes before MainForm is constructed.
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
    }

    /// <summary>
    /// The names that the assembly's attributes give the program.
    /// </summary>
    internal static class AppInfo
    {
        public static string GetTitle()
        {
            // Expects the attribute on the assembly, because GetCustomAttribute gives null when it
            // is absent.
            return typeof(AppInfo).Assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
        }

        public static string GetProductName()
        {
            return typeof(AppInfo).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
        }

        public static string GetCompanyName()
        {
            return typeof(AppInfo).Assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company;
        }
    }
}
