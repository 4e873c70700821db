/*
 * Runs the main window against StandIn ports. The constructor saves an automation entry mapping
 * the knob's parameter to controller 7, builds the form, runs OnLoad up to its licence check and
 * takes the controller and the knob from private fields. Tests then drive the knob, the buttons
 * and the refresh timer handler directly, and check the sysex sent, the status line, the activity
 * lights and the controller's state. Each test ends by running OnClosing before the form and the
 * ports are disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class MainWindowTests : IDisposable
{
    readonly StandIn standIn = new StandIn();
    readonly ConfigForm form;
    readonly SynthMatrixController controller;
    readonly KnobControl knob;
    static readonly string KnobParameter = StringResolver.ResolveString(-1191097237);

    public MainWindowTests()
    {
        var settings = SettingsStore.GetSettings();
        // An entry is a parameter name and a controller number joined by ';'. It is saved before
        // the form is built so that the form reads the mapping.
        settings.AutomationTable = new List<string> { KnobParameter + ";7" };
        SettingsStore.SaveSettings(settings);

        // As Program.Main does; OnLoad stops at its licence check, and the tests go on behind it.
        form = new ConfigForm(new ScreenLayout());
        Assert.Throws<LoadException>(() => StandIn.Call(form, "OnLoad", EventArgs.Empty));
        controller = (SynthMatrixController)StandIn.Field(form, "synthController");
        controller.EnsureInitialized();
        knob = (KnobControl)StandIn.Field(form, "knob12");
        // Start-up recalls program 99 (0x63), which the status line later shows as Sound 099.
        Assert.True(standIn.WaitForSent(line => line == "F0 10 02 00 00 63 F7"));
        standIn.ClearSent();
    }

    public void Dispose()
    {
        // OnClosing stops the controller, as the last test checks, before the form is disposed.
        StandIn.Call(form, "OnClosing", new CancelEventArgs());
        form.Dispose();
        standIn.Dispose();
    }

    static void Click(Control control)
    {
        StandIn.Call(control, "OnClick", EventArgs.Empty);
    }

    static MouseEventArgs Mouse(int y)
    {
        // Drags here are vertical, so x stays fixed at 20.
        return new MouseEventArgs(MouseButtons.Left, 1, 20, y, 0);
    }

    [Fact]
    public void AKnobTurnedSendsItsParametersSysexAndShowsOnTheStatusLine()
    {
        CanvasPanel status = (CanvasPanel)StandIn.Field(form, "statusPanel");
        // The refresh tick updates the status panel. After the message is cleared, a second tick
        // must leave it empty.
        StandIn.Call(form, "OnRefreshTick", null, EventArgs.Empty);
        status.SetMessage(string.Empty);
        StandIn.Call(form, "OnRefreshTick", null, EventArgs.Empty);
        Assert.Equal(string.Empty, StandIn.Field(status, "message"));

        StandIn.Call(knob, "OnMouseDown", Mouse(30));
        // While the knob is pressed, the controller holds the knob's mapped controller, 7.
        // Releasing it sets the hold back to 128.
        Assert.Equal(7, StandIn.Field(controller, "_heldControllerNumber"));
        // Moving from y=30 to y=10 is 20 pixels up and gives the value 20. It is sent as 0x14
        // after the page select 0x28.
        StandIn.Call(knob, "OnMouseMove", Mouse(10));
        StandIn.Call(knob, "OnMouseUp", Mouse(10));
        Assert.Equal(128, StandIn.Field(controller, "_heldControllerNumber"));

        Assert.True(standIn.WaitForSent(line => line == "F0 10 02 0A 00 00 00 00 00 14 00 F7"));
        Assert.Contains("F0 10 02 0B 28 00 F7", standIn.Sent());
        StandIn.Call(form, "OnRefreshTick", null, EventArgs.Empty);
        Assert.Contains(StringResolver.ResolveString(-1191074013), (string)StandIn.Field(status, "message"));
        // The next tick shows the change on the status line, which begins with the current program
        // as Sound 099.
        Assert.StartsWith("Sound 099", (string)StandIn.Field(status, "message"));
    }

    [Fact]
    public void AParameterChangeFromTheSynthMovesItsControl()
    {
        // Page 0x28 and then the value 0x21 (33) from the synth move the knob to 33.
        StandIn.Feed(standIn.SynthInput, "F0 10 02 0B 28 00 F7", "F0 10 02 0A 00 00 00 00 00 21 00 F7");
        Assert.True(StandIn.Wait(() => knob.Value == 33));

        int[] lights = (int[])StandIn.Field(form, "activityLights");
        // Incoming traffic raises the synth activity counter, and the next refresh tick lights its
        // segment.
        Assert.True(lights[(int)StatusArgs.NodeInfo.SynthActivity] > 0);
        StandIn.Call(form, "OnRefreshTick", null, EventArgs.Empty);
        Assert.True(((SegmentBarControl)StandIn.Field(form, "activityLightBar")).SegmentLit()[(int)StatusArgs.NodeInfo.SynthActivity]);
    }

    [Fact]
    public void TheProgramStepButtonsSendTheProgramChange()
    {
        Click((Control)StandIn.Field(form, "stepForwardButton"));
        Click((Control)StandIn.Field(form, "stepForwardButton"));
        Click((Control)StandIn.Field(form, "stepBackButton"));
        // From program 99 (0x63), the forward button goes down to 98 and then 97, and the back
        // button goes up again to 98.
        Assert.Equal(new[] { "C0 62", "C0 61", "C0 62" }, standIn.Sent().Where(line => line.StartsWith("C0")).ToArray());
    }

    [Fact]
    public void RandomizeSendsAPatch()
    {
        // The snapshot handler then looks the matrix selectors up by names formatted from hidden
        // strings, which the stand-in resolver does not give, and stops there.
        Record.Exception(() => Click((Control)StandIn.Field(form, "randomizeButton")));

        // Exactly one 03 dump goes out, and it carries the name RANDOMIZED in ASCII.
        string dump = standIn.Sent().Single(line => line.StartsWith("F0 10 02 03"));
        Assert.Contains(StandIn.Hex(System.Text.Encoding.ASCII.GetBytes("RANDOMIZED")), dump);
        // The knob shows the randomized value that the controller holds.
        Assert.Equal(controller.GetParameter(KnobParameter).Value, knob.Value);
    }

    [Fact]
    public void APageButtonReloadsItsPage()
    {
        // The value is set in the controller only. Clicking the page button reloads the page into
        // the knob and selects the page on the synth.
        controller.SetParameter(KnobParameter, 44);
        Click((Control)StandIn.Field(form, "pageOneButton3"));
        Assert.Equal(44, knob.Value);
        Assert.True(standIn.WaitForSent(line => line.StartsWith("F0 10 02 0B")));
    }

    [Fact]
    public void ClosingStopsTheController()
    {
        // Closing stops polling and releases both ports.
        Assert.True(controller.IsPolling());
        StandIn.Call(form, "OnClosing", new CancelEventArgs());
        Assert.False(controller.IsPolling());
        Assert.Null(StandIn.Field(controller, "outputPort"));
        Assert.Null(StandIn.Field(controller, "synthInputPort"));
    }
}
