/*
 * Routes Windows Forms thread exceptions and app-domain unhandled exceptions into Report. Report
 * builds a diagnostic text with ReportUrl, logs and flushes it, then shows it in an error box
 * titled by the exception type.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Dordarix.MidiController.Service
{
    /// <summary>
    /// Reports exceptions that nothing else caught: DiagnosticReport's text is logged and shown.
    /// </summary>
    public static class ExceptionHandler
    {
        public static string ReportUrl;

        public static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Report(e.Exception);
        }

        public static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A thrown object that is not an Exception is wrapped in one, with its string form as
            // the message.
            Report(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)));
        }

        private static void Report(Exception ex)
        {
            string report = DiagnosticReport.BuildReport(ex, ReportUrl);
            Logger.WriteLine(report);
            Logger.Flush();
            MessageBox.Show(report, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
