/*
 * Three event handlers each resolve a string from a numeric key and pass it to Process.Start,
 * logging any exception as a warning so it does not escape the handler. Dispose releases the
 * components container before the base disposal runs.
 */
using System;
using System.Diagnostics;

using Dordarix.MidiController.Service;

internal sealed partial class ConfigForm : FormBase
{
    private void OpenFirstLink(object sender, EventArgs e)
    {
        // A failure to start the resolved target is caught here and only logged, so the UI event
        // completes normally.
        try
        {
            Process.Start(StringResolver.ResolveString(-1191082339));
        }
        catch (Exception exceptione)
        {
            Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(exceptione));
        }
    }

    private void OpenSecondLink(object sender, EventArgs e)
    {
        try
        {
            Process.Start(StringResolver.ResolveString(-1191080778));
        }
        catch (Exception exceptione)
        {
            Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(exceptione));
        }
    }

    private void OpenThirdLink(object sender, EventArgs e)
    {
        try
        {
            Process.Start(StringResolver.ResolveString(-1191092224));
        }
        catch (Exception exceptione)
        {
            Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(exceptione));
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The components container is disposed only when disposing is true and it was created;
        // otherwise it is left alone.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        // This runs in every case, whatever happened to components.
        base.Dispose(disposing);
    }
}
