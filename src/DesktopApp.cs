/*
 * Runs a WPF application that exits once the window passed to Run closes.
 */
using System;
using System.Windows;

internal static class DesktopApp
{
    /// <summary>
    /// WPF requires its UI thread to run in a single-threaded apartment.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        var app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
        app.Run(new NoticeWindow().Window);
    }
}
