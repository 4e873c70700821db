/*
 * Windows Forms editor window that shows a SynthMatrixController's synth parameters in knobs,
 * checkboxes, combo selectors and radio groups. Each control's string Tag expands to the name of
 * its parameter. Change handlers write values back either through the base form's
 * SetParameterValue or, for modulation slots, straight into the controller. The page-selection
 * handlers go the other way and copy the controller's current values into the controls. Slot
 * controls keep the slot number at the end of their Tag, and ParseTrailingNumber extracts it so a
 * handler can find the slot's other controls by name. ApplySettings pushes stored settings into
 * the controller while polling is paused, and status events load countdowns into activityLights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dordarix.MidiController.Service;

internal sealed partial class ConfigForm : FormBase
{
    /// <summary>
    /// Shared status-line helper. Every edit handler and page refresh passes it the control or
    /// modulation slot it just touched, so it must be assigned before any control event fires, or
    /// those handlers throw NullReferenceException.
    /// </summary>
    private StatusLineBuilder statusLine;

    private IContainer components;

    private KnobControl primaryToggles;

    private KnobControl knob01;

    private KnobControl knob02;

    private KnobControl knob03;

    private KnobControl knob04;

    private KnobControl knob05;

    private KnobControl knob06;

    private KnobControl knob07;

    private KnobControl knob08;

    private KnobControl knob09;

    private KnobControl knob10;

    private KnobControl secondaryToggles;

    /// <summary>
    /// knob11 to knob16 are among the controls that OnPageOneSelected reloads from the controller,
    /// together with controlCheck03 to controlCheck06, the two exclusive checkboxes, valueBox03 and
    /// groupPanel3.
    /// </summary>
    private KnobControl knob11;

    private KnobControl knob12;

    private KnobControl knob13;

    private KnobControl knob14;

    private KnobControl knob15;

    private KnobControl knob16;

    /// <summary>
    /// knob17 to knob21 are reloaded together with valueBox01 when page four is selected.
    /// </summary>
    private KnobControl knob17;

    private KnobControl knob18;

    private KnobControl knob19;

    private KnobControl knob20;

    private KnobControl knob21;

    private KnobControl knob22;

    private KnobControl knob23;

    /// <summary>
    /// knob24 to knob26 are reloaded by OnPageTwoSelected, together with controlCheck07 and
    /// valueBox05, valueBox07 and valueBox08.
    /// </summary>
    private KnobControl knob24;

    private KnobControl knob25;

    private KnobControl knob26;

    /// <summary>
    /// Page three's refresh starts from knob27 and ends by showing it on the status line.
    /// </summary>
    private KnobControl knob27;

    private BitmapPanel bitmapPanel1;

    private BitmapPanel bitmapPanel2;

    private BitmapPanel bitmapPanel3;

    private BitmapPanel bitmapPanel4;

    private DimmableCheckBox quantizeCheck01;

    private DimmableCheckBox quantizeCheck02;

    private DimmableCheckBox quantizeCheck03;

    private DimmableCheckBox quantizeCheck04;

    private DimmableCheckBox quantizeCheck05;

    private DimmableCheckBox quantizeCheck06;

    private DimmableCheckBox quantizeCheck07;

    private BitmapPanel bitmapPanel5;

    private Label label01;

    private DimmableCheckBox quantizeCheck08;

    private DimmableCheckBox quantizeCheck09;

    private DimmableCheckBox quantizeCheck10;

    private DimmableCheckBox quantizeCheck11;

    private BitmapPanel bitmapPanel6;

    private DimmableCheckBox quantizeCheck12;

    private Label label02;

    private DimmableCheckBox quantizeCheck13;

    private DimmableCheckBox quantizeCheck14;

    private DimmableCheckBox quantizeCheck15;

    private DimmableCheckBox quantizeCheck16;

    private BitmapPanel pageOnePanel;

    private Label label03;

    private DimmableCheckBox quantizeCheck17;

    private DimmableCheckBox quantizeCheck18;

    private DimmableCheckBox quantizeCheck19;

    private DimmableCheckBox quantizeCheck20;

    private DimmableCheckBox controlCheck02;

    private DimmableCheckBox controlCheck08;

    private GroupPanel groupPanel1;

    private GroupPanel groupPanel2;

    private BitmapPanel pageTwoPanel;

    private Label label04;

    private DimmableCheckBox controlCheck03;

    private DimmableCheckBox controlCheck04;

    private DimmableCheckBox controlCheck05;

    private ComboSelector valueBox01;

    private ComboSelector valueBox02;

    private GroupPanel groupPanel3;

    private BitmapPanel pageThreePanel;

    private ComboSelector valueBox03;

    private DimmableCheckBox controlCheck06;

    private DimmableCheckBox secondCheckBox;

    private DimmableCheckBox firstCheckBox;

    private BitmapPanel pageFourPanel;

    private ComboSelector valueBox04;

    private DimmableCheckBox controlCheck01;

    private DimmableCheckBox secondPairCheck;

    private DimmableCheckBox firstPairCheck;

    private GroupPanel groupPanel4;

    private DimmableCheckBox controlCheck07;

    private ComboSelector valueBox05;

    private Label label05;

    private ComboSelector valueBox06;

    /// <summary>
    /// OnSelectorChanged enables valueBox08 and label06 only while this box holds the SAMPLE wave
    /// shape, and disables them for any other shape.
    /// </summary>
    private ComboSelector valueBox07;

    private ComboSelector valueBox08;

    private Label label06;

    private CanvasPanel statusPanel;

    private Timer refreshTimer;

    private ContextMenuStrip contextMenu;

    /// <summary>
    /// The slot handlers find a slot's other controls with Controls[name], using names formatted
    /// from the slot number. Each slot control's Name must therefore follow that pattern, and the
    /// control must be a direct child of the form, because the indexer does not search nested
    /// panels.
    /// </summary>
    private KnobControl amountKnob01;

    private ComboSelector valueBox09;

    private ComboSelector valueBox10;

    private Label label07;

    private Label label08;

    private Label label09;

    private KnobControl amountKnob02;

    private ComboSelector valueBox11;

    private ComboSelector valueBox12;

    private KnobControl amountKnob03;

    private ComboSelector valueBox13;

    private ComboSelector valueBox14;

    private KnobControl amountKnob04;

    private ComboSelector valueBox15;

    private ComboSelector valueBox16;

    private KnobControl amountKnob05;

    private ComboSelector valueBox17;

    private ComboSelector valueBox18;

    private KnobControl amountKnob06;

    private ComboSelector valueBox19;

    private ComboSelector valueBox20;

    private KnobControl amountKnob07;

    private ComboSelector valueBox21;

    private ComboSelector valueBox22;

    private KnobControl amountKnob08;

    private ComboSelector valueBox23;

    private ComboSelector valueBox24;

    private KnobControl amountKnob09;

    private ComboSelector valueBox25;

    private ComboSelector valueBox26;

    private KnobControl amountKnob10;

    private ComboSelector valueBox27;

    private ComboSelector valueBox28;

    private KnobControl amountKnob11;

    private ComboSelector valueBox29;

    private ComboSelector valueBox30;

    private KnobControl amountKnob12;

    private ComboSelector valueBox31;

    private ComboSelector valueBox32;

    private KnobControl amountKnob13;

    private ComboSelector valueBox33;

    private ComboSelector valueBox34;

    private KnobControl amountKnob14;

    private ComboSelector valueBox35;

    private ComboSelector valueBox36;

    private KnobControl amountKnob15;

    private ComboSelector valueBox37;

    private ComboSelector valueBox38;

    private KnobControl amountKnob16;

    private ComboSelector valueBox39;

    private ComboSelector valueBox40;

    private KnobControl amountKnob17;

    private ComboSelector valueBox41;

    private ComboSelector valueBox42;

    private KnobControl amountKnob18;

    private ComboSelector valueBox43;

    private ComboSelector valueBox44;

    private KnobControl amountKnob19;

    private ComboSelector valueBox45;

    private ComboSelector valueBox46;

    private KnobControl amountKnob20;

    private ComboSelector valueBox47;

    private ComboSelector valueBox48;

    private DimmableCheckBox controlCheck09;

    private Label label10;

    private DimmableCheckBox controlCheck10;

    private DimmableCheckBox controlCheck11;

    private DimmableCheckBox controlCheck12;

    private DimmableCheckBox controlCheck13;

    private DimmableCheckBox controlCheck14;

    private DimmableCheckBox controlCheck15;

    private DimmableCheckBox controlCheck16;

    private DimmableCheckBox controlCheck17;

    private DimmableCheckBox controlCheck18;

    private DimmableCheckBox controlCheck19;

    private DimmableCheckBox controlCheck20;

    private DimmableCheckBox controlCheck21;

    private DimmableCheckBox controlCheck22;

    private DimmableCheckBox controlCheck23;

    private DimmableCheckBox controlCheck24;

    private DimmableCheckBox controlCheck25;

    private DimmableCheckBox controlCheck26;

    private DimmableCheckBox controlCheck27;

    private DimmableCheckBox controlCheck28;

    private ImageButton storeButton;

    private ImageButton stepBackButton;

    private ImageButton saveButton;

    private ImageButton openButton;

    private ImageButton randomizeButton;

    private ImageButton programButton;

    private ImageButton stepForwardButton;

    private ImageButton globalSettingsButton;

    private MenuStrip mainMenu;

    private ToolStripMenuItem selectTagMenuItem;

    private ToolStripMenuItem fileMenu;

    private ToolStripMenuItem loadDefaultMenuItem;

    private ToolStripSeparator fileSeparator1;

    private ToolStripMenuItem openMenuItem;

    private ToolStripMenuItem saveMenuItem;

    private ToolStripSeparator fileSeparator2;

    private ToolStripMenuItem saveAsMenuItem;

    private ToolStripMenuItem closeMenuItem;

    private ToolStripMenuItem editMenu;

    private ToolStripMenuItem stepBackMenuItem;

    private ToolStripSeparator editSeparator;

    private ToolStripMenuItem stepForwardMenuItem;

    private ToolStripMenuItem programMenuItem;

    private ToolStripMenuItem randomizeMenuItem;

    private ToolStripMenuItem programListMenuItem;

    private ToolStripMenuItem storePatchMenuItem;

    private ToolStripSeparator helpSeparator;

    private ToolStripMenuItem refreshProgramMenuItem;

    private ToolStripMenuItem settingsMenu;

    private ToolStripMenuItem globalSettingsMenuItem;

    private ToolStripMenuItem assignMenuItem;

    private RadioButton pageOneButton1;

    private RadioButton pageOneButton2;

    private RadioButton pageOneButton3;

    private RadioButton pageOneButton4;

    private RadioButton pageOneButton5;

    private RadioButton pageTwoButton1;

    private RadioButton pageTwoButton2;

    private RadioButton pageTwoButton3;

    private RadioButton pageTwoButton4;

    private RadioButton pageTwoButton5;

    private RadioButton pageThreeButton1;

    private RadioButton pageThreeButton2;

    private RadioButton pageThreeButton3;

    private RadioButton pageThreeButton4;

    private RadioButton pageFourButton1;

    private RadioButton pageFourButton2;

    private RadioButton pageFourButton3;

    private RadioOption tertiaryOptionA;

    private RadioOption modeOptionA;

    private RadioOption tertiaryOptionB;

    private RadioOption quaternaryOptionA;

    private RadioOption quaternaryOptionB;

    private RadioOption secondaryOptionA;

    private RadioOption secondaryOptionB;

    private RadioOption modeOptionB;

    private ToolTip toolTip;

    private ToolStripMenuItem resetRefreshMenuItem;

    private ToolStripMenuItem libraryMenu;

    private ToolStripMenuItem exportFolderMenuItem;

    private ToolStripMenuItem splitBundleMenuItem;

    private SegmentBarControl activityLightBar;

    private ToolStripMenuItem transferMenu;

    private ToolStripMenuItem saveTransferMenuItem;

    private ToolStripMenuItem importMenuItem;

    private ToolStripMenuItem helpMenu;

    private ToolStripMenuItem manualMenuItem;

    private ToolStripMenuItem firstLinkMenuItem;

    private ToolStripMenuItem secondLinkMenuItem;

    private ToolStripMenuItem thirdLinkMenuItem;

    private ToolStripMenuItem connectionMenuItem;

    private SynthMatrixController synthController;

    private Bitmap backgroundImage;

    private Bitmap lastImage;

    private Bitmap pendingImage;

    /// <summary>
    /// Assigned only by the constructor that takes a layout; after the parameterless constructor it
    /// stays null.
    /// </summary>
    private ScreenLayout splash;

    private static Func<byte, byte> primaryByteMap;

    private static Func<byte, byte> secondaryByteMap;

    private static Func<byte, byte> decodeBytes;

    private static Func<byte, byte> encodeBytes;

    private static Func<byte, byte> saveKeyDecoder;

    private static Func<byte, byte> importKeyDecoder;

    private static Func<byte, byte> folderKeyDecoder;

    private static Func<byte, byte> byteTransform;

    private Size minimumBaseSize = new Size(1266, 838);

    private int backgroundFlags = DateTime.DaysInMonth(11, 9) / 2 * 1000;

    private Dictionary<string, RadioButton> radioButtonsByName = new Dictionary<string, RadioButton>();

    private Dictionary<string, KnobControl> knobsByName = new Dictionary<string, KnobControl>();

    /// <summary>
    /// Starting value that each event loads into its activity-light slot.
    /// </summary>
    private int activityLightTime = 100;

    /// <summary>
    /// One countdown per status node, indexed by the node's enum value. Because the length is 3, a
    /// node value outside 0 to 2 makes OnStatusChanged throw IndexOutOfRangeException.
    /// </summary>
    private int[] activityLights = new int[3];

    private SizeF scaleFactor = new SizeF(1f, 1f);

    /// <summary>
    /// Builds the controls without a splash layout, so GetSplash returns null on a form made this
    /// way. SuspendLayout and ResumeLayout let InitializeComponent add all the controls with a
    /// single layout pass at the end.
    /// </summary>
    public ConfigForm()
    {
        this.SuspendLayout();
        this.InitializeComponent();
        this.ResumeLayout();
    }

    public ConfigForm(ScreenLayout splash)
    {
        minimumBaseSize = new Size(1266, 838);
        backgroundFlags = DateTime.DaysInMonth(11, 9) / 2 * 1000;
        radioButtonsByName = new Dictionary<string, RadioButton>();
        knobsByName = new Dictionary<string, KnobControl>();
        activityLightTime = 100;
        activityLights = new int[3];
        scaleFactor = new SizeF(1f, 1f);
        // The splash has to be stored first because the next lines call GetSplash. GetController
        // is used here before InitializeComponent runs, so it cannot depend on the form's
        // controls.
        SetSplash(splash);
        GetSplash().SetDeviceName(GetController().GetDeviceName());
        SuspendLayout();
        GetSplash().SetTitle(StringResolver.ResolveString(-1191081880));
        InitializeComponent();
        ResumeLayout();
    }

    public ScreenLayout GetSplash()
    {
        return splash;
    }

    private void SetSplash(ScreenLayout value)
    {
        splash = value;
    }

    /// <summary>
    /// Pushes stored settings into the controller: the three devices, transmit delay, MIDI channel,
    /// editing program, automation table and knob appearance. Each device is set inside its own
    /// try, so a device that fails to open does not stop the others or the later steps. Any
    /// exception outside those blocks skips the remaining steps and is logged. Polling that was
    /// running before is restarted in the finally block in both cases.
    /// </summary>
    private void ApplySettings()
    {
        var wasPolling = false;

        var controller = (SynthMatrixController)GetController();
        try
        {
            // wasPolling records whether polling was paused here, so the finally block restarts it
            // only when it had been running.
            if (controller.IsPolling())
            {
                controller.StopPolling();
                wasPolling = true;
            }

            var deviceFailed = false;
            try
            {
                controller.SetAutomationInputDevice(SettingsStore.GetSettings().AutomationInputDeviceName);
            }
            catch (Exception)
            {
                deviceFailed = true;
            }

            try
            {
                controller.SetInputDevice(SettingsStore.GetSettings().SynthInputDeviceName);
            }
            catch (Exception)
            {
                deviceFailed = true;
            }

            try
            {
                controller.SetOutputDevice(SettingsStore.GetSettings().SynthOutputDeviceName);
            }
            catch (Exception)
            {
                deviceFailed = true;
            }

            controller.SetSysexTransmitDelay(SettingsStore.GetSettings().SysexTransmitDelay);
            // The stored channel is reduced by one before it reaches the controller, so a stored 1
            // is sent as 0.
            controller.SetMidiChannel(SettingsStore.GetSettings().MidiChannel - 1);
            controller.SetCurrentProgram(SettingsStore.GetSettings().EditingProgramNumber);

            // The table is rebuilt from scratch, so entries removed from settings disappear. Each
            // entry is split at its last ';', so the name may itself contain ';'. For example,
            // "x;y;200" gives the name "x;y" and the number 200, which is clamped to 128; a number
            // of 0 becomes 1, and a non-numeric tail skips the entry. An entry with no ';' makes
            // Substring throw; the outer catch logs that, which also ends the loop and skips
            // ApplyColor.
            controller.GetAutomationTable().Clear();
            foreach (var s in SettingsStore.GetSettings().AutomationTable)
            {
                var i = s.LastIndexOf(';');
                var name = s.Substring(0, i);
                var numberText = s.Substring(i + 1, s.Length - i - 1);
                int number;
                if (int.TryParse(numberText, out number))
                {
                    if (number < 1)
                    {
                        number = 1;
                    }

                    if (number > 128)
                    {
                        number = 128;
                    }

                    controller.GetAutomationTable().Add(new ParameterEntry(name, number));
                }
            }

            // A single warning covers all three device steps and does not say which device failed.
            if (deviceFailed)
            {
                Logger.WriteLine(
                    this,
                    TraceLevel.Warning,
                    StringResolver.ResolveString(-1191081955));
            }

            // The border colour is stored as an ARGB integer and rebuilt with Color.FromArgb
            // before it is passed on with the linear-movement flag.
            ApplyColor(
                Color.FromArgb(SettingsStore.GetSettings().KnobLedBorderColor),
                SettingsStore.GetSettings().KnobMovementIsLinear);
        }
        catch (Exception e)
        {
            Logger.WriteLine(
                this,
                TraceLevel.Warning,
                DiagnosticReport.DescribeException(e));
        }
        finally
        {
            if (wasPolling)
            {
                controller.EnsureInitialized();
            }
        }
    }

    /// <summary>
    /// Picking modeOptionA undims controlCheck02, and any other radio dims it. The
    /// group panel always follows whichever radio raised the event.
    /// </summary>
    private void OnModeRadioChanged(object sender, EventArgs e)
    {
        var b = sender as RadioButton;
        if (b != null)
        {
            if (b == modeOptionA)
            {
                controlCheck02.Undimmed(true);
            }
            else
            {
                controlCheck02.Undimmed(false);
            }

            groupPanel4.SelectByRadio(b);
        }
    }

    /// <summary>
    /// This handler, OnTertiaryRadioChanged and OnQuaternaryRadioChanged only pass the radio to its
    /// group panel (groupPanel3, groupPanel1 and groupPanel2) and ignore senders that are not
    /// RadioButtons.
    /// </summary>
    private void OnSecondaryRadioChanged(object sender, EventArgs e)
    {
        var b = sender as RadioButton;
        if (b != null)
        {
            groupPanel3.SelectByRadio(b);
        }
    }

    /// <summary>
    /// Every selector first writes its value through RefreshControlValue. Only valueBox07 then also
    /// gates valueBox08 and label06.
    /// </summary>
    private void OnSelectorChanged(object sender, EventArgs e)
    {
        var cb = sender as ComboBox;
        if (cb == null)
        {
            return;
        }

        RefreshControlValue(sender);

        if (cb == valueBox07)
        {
            // SelectedItem must be a TaggedValue that holds an EnumLFOWaveShapes value. With
            // nothing selected the cast gives null, and GetValue then throws, with no catch in
            // this handler.
            var d = (TaggedValue)cb.SelectedItem;
            var s = (ModulationEnums.EnumLFOWaveShapes)d.GetValue();
            if (s == ModulationEnums.EnumLFOWaveShapes.SAMPLE)
            {
                valueBox08.Enabled = true;
                label06.Enabled = true;
            }
            else
            {
                valueBox08.Enabled = false;
                label06.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Shared handler for controls that only need their value written through RefreshControlValue.
    /// The paired checkbox handlers also call it as their last step, so the toggled box's own value
    /// is written too.
    /// </summary>
    private void OnControlChanged(object sender, EventArgs e)
    {
        RefreshControlValue(sender);
    }

    /// <summary>
    /// firstCheckBox and secondCheckBox act as a pair that exclude each other: checking one unchecks the
    /// other. valueBox03 is enabled only while secondCheckBox is checked, and this handler always
    /// disables it. controlCheck06 is undimmed only while either box is checked.
    /// </summary>
    private void OnFirstCheckBoxChanged(object sender, EventArgs e)
    {
        // If secondCheckBox's handler is wired to its change event, setting it to false re-enters
        // that handler. Because firstCheckBox is already checked by then, that handler leaves
        // controlCheck06 undimmed.
        if (firstCheckBox.Checked)
        {
            secondCheckBox.Checked = false;
            valueBox03.Enabled = false;
            controlCheck06.Undimmed(true);
        }
        else
        {
            valueBox03.Enabled = false;
            if (!secondCheckBox.Checked)
            {
                controlCheck06.Undimmed(false);
            }
        }

        OnControlChanged(sender, e);
    }

    private void OnSecondCheckBoxChanged(object sender, EventArgs e)
    {
        if (secondCheckBox.Checked)
        {
            firstCheckBox.Checked = false;
            valueBox03.Enabled = true;
            controlCheck06.Undimmed(true);
        }
        else
        {
            valueBox03.Enabled = false;
            if (!firstCheckBox.Checked)
            {
                controlCheck06.Undimmed(false);
            }
        }

        OnControlChanged(sender, e);
    }

    private void OnTertiaryRadioChanged(object sender, EventArgs e)
    {
        var b = sender as RadioButton;
        if (b != null)
        {
            groupPanel1.SelectByRadio(b);
        }
    }

    private void OnQuaternaryRadioChanged(object sender, EventArgs e)
    {
        var rb = sender as RadioButton;
        if (rb != null)
        {
            groupPanel2.SelectByRadio(rb);
        }
    }

    /// <summary>
    /// This is the same exclusive pair logic for firstPairCheck and secondPairCheck, which gate valueBox04
    /// and undim controlCheck01.
    /// </summary>
    private void OnFirstPairCheckChanged(object sender, EventArgs e)
    {
        // Setting secondPairCheck to false can re-enter its own handler in the same way; it sees
        // firstPairCheck checked and keeps controlCheck01 undimmed.
        if (firstPairCheck.Checked)
        {
            secondPairCheck.Checked = false;
            valueBox04.Enabled = false;
            controlCheck01.Undimmed(true);
        }
        else
        {
            valueBox04.Enabled = false;
            if (!secondPairCheck.Checked)
            {
                controlCheck01.Undimmed(false);
            }
        }

        OnControlChanged(sender, e);
    }

    private void OnSecondPairCheckChanged(object sender, EventArgs e)
    {
        if (secondPairCheck.Checked)
        {
            firstPairCheck.Checked = false;
            valueBox04.Enabled = true;
            controlCheck01.Undimmed(true);
        }
        else
        {
            valueBox04.Enabled = false;
            if (!firstPairCheck.Checked)
            {
                controlCheck01.Undimmed(false);
            }
        }

        OnControlChanged(sender, e);
    }

    /// <summary>
    /// Writes a value only when the sender is both a Control, which supplies the Tag, and an
    /// IRadioSource, which supplies Value; any other sender is ignored. The Tag must be a string or
    /// null, because the cast throws for other types.
    /// </summary>
    private void RefreshControlValue(object b)
    {
        var c = b as Control;
        var n = b as IRadioSource;
        if (c != null && n != null)
        {
            base.SetParameterValue(ExpandLabel((string)c.Tag), n.Value);
            statusLine.RefreshFromControl(n);
        }
    }

    /// <summary>
    /// Mouse presses and releases are passed unchanged to the base form's handlers.
    /// </summary>
    private void OnControlMouseDown(object e, MouseEventArgs ev)
    {
        base.HandleMouseDown(e, ev);
    }

    private void OnControlMouseUp(object e, MouseEventArgs ev)
    {
        base.HandleMouseUp(e, ev);
    }

    /// <summary>
    /// Reloads page one's controls from the controller. A null EventArgs marks a call that should
    /// only refresh the controls and leave the controller's page alone. A real event first switches
    /// the controller to the page named by the radio's Tag.
    /// </summary>
    private void OnPageOneSelected(object e, EventArgs ea)
    {
        var b = e as RadioButton;
        if (b == null)
        {
            return;
        }

        if (ea != null)
        {
            ((SynthMatrixController)GetController()).SetPageFromName((string)b.Tag);
        }

        // Each pair of lines below expands a control's Tag into a parameter name and copies the
        // controller's current value for it into that control.
        var parameterName = ExpandLabel((string)knob12.Tag);
        knob12.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob13.Tag);
        knob13.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob11.Tag);
        knob11.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)controlCheck03.Tag);
        controlCheck03.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)controlCheck04.Tag);
        controlCheck04.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)controlCheck05.Tag);
        controlCheck05.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob15.Tag);
        knob15.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob14.Tag);
        knob14.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)firstCheckBox.Tag);
        firstCheckBox.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)controlCheck06.Tag);
        controlCheck06.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)secondCheckBox.Tag);
        secondCheckBox.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)valueBox03.Tag);
        valueBox03.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)groupPanel3.Tag);
        groupPanel3.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob16.Tag);
        knob16.Value = GetController().GetParameter(parameterName).Value;

        statusLine.RefreshFromControl(knob16);
    }

    /// <summary>
    /// Same refresh pattern for page two; the status line ends on knob26.
    /// </summary>
    private void OnPageTwoSelected(object e, EventArgs ea)
    {
        var b = e as RadioButton;
        if (b == null)
        {
            return;
        }

        if (ea != null)
        {
            ((SynthMatrixController)GetController()).SetPageFromName((string)b.Tag);
        }

        var parameterName = ExpandLabel((string)knob26.Tag);
        knob26.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)controlCheck07.Tag);
        controlCheck07.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob25.Tag);
        knob25.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)valueBox05.Tag);
        valueBox05.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)valueBox08.Tag);
        valueBox08.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob24.Tag);
        knob24.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)valueBox07.Tag);
        valueBox07.Value = GetController().GetParameter(parameterName).Value;

        statusLine.RefreshFromControl(knob26);
    }

    /// <summary>
    /// Same refresh pattern for page three; the status line ends on knob27.
    /// </summary>
    private void OnPageThreeSelected(object e, EventArgs ea)
    {
        var b = e as RadioButton;
        if (b == null)
        {
            return;
        }

        if (ea != null)
        {
            ((SynthMatrixController)GetController()).SetPageFromName((string)b.Tag);
        }

        var parameterName = ExpandLabel((string)knob27.Tag);
        knob27.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)firstPairCheck.Tag);
        firstPairCheck.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)controlCheck01.Tag);
        controlCheck01.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)valueBox04.Tag);
        valueBox04.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)secondPairCheck.Tag);
        secondPairCheck.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)valueBox04.Tag);
        valueBox04.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)groupPanel4.Tag);
        groupPanel4.Value = GetController().GetParameter(parameterName).Value;

        statusLine.RefreshFromControl(knob27);
    }

    /// <summary>
    /// Same refresh pattern for page four; the status line ends on valueBox01.
    /// </summary>
    private void OnPageFourSelected(object e, EventArgs ea)
    {
        RadioButton b = e as RadioButton;
        if (b == null)
        {
            return;
        }

        if (ea != null)
        {
            ((SynthMatrixController)GetController()).SetPageFromName((string)b.Tag);
        }

        var parameterName = ExpandLabel((string)valueBox01.Tag);
        valueBox01.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob21.Tag);
        knob21.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob20.Tag);
        knob20.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob19.Tag);
        knob19.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob18.Tag);
        knob18.Value = GetController().GetParameter(parameterName).Value;

        parameterName = ExpandLabel((string)knob17.Tag);
        knob17.Value = GetController().GetParameter(parameterName).Value;

        statusLine.RefreshFromControl(valueBox01);
    }

    /// <summary>
    /// Handles a new destination for modulation slot n, where n is the number at the end of the
    /// combo's Tag; n of 0 means no number, and nothing happens. The slot's source combo, amount
    /// knob and checkbox are fetched by names formatted with n. Their values go to the controller
    /// together with the new and previous destinations.
    /// </summary>
    private void OnDestinationChanged(object e, EventArgs ea)
    {
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        if (n != 0)
        {
            // Controls[name] returns null when no direct child has that name, and reading Value on
            // it then throws, so every named control of the slot must exist at form level.
            var source = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081950),
                    n)];

            var knob = (KnobControl)Controls[
                string.Format(
                        StringResolver.ResolveString(-1191097601),
                        n)];

            var combo = (ComboSelector)e;
            var check = (DimmableCheckBox)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191097708),
                    n)];

            // ValueMember holds the destination that was selected before this change, as stored by
            // PopulateDestinationList. If it does not parse, previousDestination keeps the current value and
            // nothing is sent. The controller is updated only when the previous and new
            // destinations differ.
            int previousDestination;
            if (!int.TryParse(combo.ValueMember, out previousDestination))
                previousDestination = combo.Value;
            if (previousDestination != combo.Value)
            {
                var controller = (SynthMatrixController)GetController();
                controller.SetParameter(
                    source.Value,
                    knob.Value,
                    check.Value,
                    combo.Value,
                    n,
                    previousDestination);
                // The status line shows the slot as the controller now holds it, not the raw
                // values of the controls.
                statusLine.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
            }
        }
    }

    /// <summary>
    /// Returns the integer after the last occurrence of the resolved separator in t, or 0 when that
    /// tail is not a number. Without a separator LastIndexOf gives -1, so the whole string is
    /// parsed; for example, a Tag of "5" gives 5. A null t throws NullReferenceException. Callers
    /// treat 0 as a control that is not part of a slot.
    /// </summary>
    private int ParseTrailingNumber(string t)
    {
        int index = t.LastIndexOf(
            StringResolver.ResolveString(-1191081772));
        string s = t.Substring(
            index + 1,
            t.Length - (index + 1));
        int r = 0;
        int.TryParse(s, out r);
        return r;
    }

    /// <summary>
    /// Unlike OnDestinationChanged, this handler does not compare with a previous value. Every
    /// source change sends the slot's source, amount, checkbox value and destination to the
    /// controller.
    /// </summary>
    private void OnSourceChanged(object e, EventArgs ea)
    {
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        if (n != 0)
        {
            var source = (ComboSelector)e;
            var knob = (KnobControl)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191097601),
                    n)];

            var destination = (ComboSelector)Controls[
                string.Format(
                        StringResolver.ResolveString(-1191081764),
                        n)];

            var check = (DimmableCheckBox)Controls[
                string.Format(
                        StringResolver.ResolveString(-1191097708),
                        n)];

            SynthMatrixController controller = (SynthMatrixController)GetController();
            controller.SetParameter(source.Value, knob.Value, check.Value, destination.Value, n);
            statusLine.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
        }
    }

    /// <summary>
    /// Senders that are not knobs are ignored. The knob's slot number selects the source and
    /// destination combos, and this SetParameter overload receives no checkbox value.
    /// </summary>
    private void OnAmountChanged(object e)
    {
        var knob = e as KnobControl;
        if (knob == null)
        {
            return;
        }

        int n = ParseTrailingNumber((string)((Control)e).Tag);
        if (n != 0)
        {
            var source = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081950),
                    n)];

            var destination = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081764),
                    n)];

            var controller = (SynthMatrixController)GetController();
            controller.SetParameter(source.Value, knob.Value, destination.Value, n);
            statusLine.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
        }
    }

    /// <summary>
    ///     A slot's quantize switch changed.
    /// </summary>
    /// <param name="sender">
    ///     The sender.
    /// </param>
    /// <param name="e">
    ///     The e.
    /// </param>
    private void OnQuantizeChanged(object sender, EventArgs e)
    {
        var c = sender as DimmableCheckBox;
        if (c == null)
        {
            return;
        }

        // The checkbox's own slot number selects the source and destination combos. Its value is
        // sent through SetParameterQuantized, and the amount knob is not read.
        var n =
            ParseTrailingNumber((string)((Control)sender).Tag);
        if (n != 0)
        {
            var source = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081950),
                    n)];

            var destination = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081764),
                    n)];

            var controller = (SynthMatrixController)GetController();
            controller.SetParameterQuantized(source.Value, destination.Value, c.Value, n);
            statusLine.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
        }
    }

    /// <summary>
    /// Rebuilds a slot's destination list from what the controller allows for that slot. Before
    /// rebuilding, it stores the current value in ValueMember so OnDestinationChanged can tell
    /// whether the selection really changed.
    /// </summary>
    private void PopulateDestinationList(object e, EventArgs ea)
    {
        // The value is saved before Items.Clear runs, because clearing drops the selection and its
        // value.
        var g = (ComboSelector)e;
        g.ValueMember = g.Value.ToString();
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        SynthMatrixController controller = (SynthMatrixController)GetController();
        IEnumerable<ModulationEnums.EnumModulationDestinations> destinations = controller.GetAvailableDestinations(n);
        g.BeginUpdate();
        // selected is the old item object, while the rebuilt list holds new TaggedValue instances.
        // Items.Contains finds the old item only if TaggedValue equality compares the wrapped
        // value; otherwise the first destination is selected.
        var selected = g.SelectedItem;
        g.Items.Clear();
        var type = ModulationEnums.GetDestinationType();
        foreach (var destination in destinations)
        {
            // When no display name is found, the enum member's name is used.
            var text = EnumNameFormatter.GetDisplayName(type, (int)destination, LocalizedResources.GetResourceManager());
            var item = new TaggedValue(
                destination,
                text ?? Enum.GetName(type, destination));
            g.Items.Add(item);
        }

        if (selected != null && g.Items.Contains(selected))
        {
            g.SelectedItem = selected;
        }
        else
        {
            // If the controller returns no destinations, setting SelectedIndex to 0 on the empty
            // list throws ArgumentOutOfRangeException before EndUpdate runs.
            g.SelectedIndex = 0;
        }

        g.EndUpdate();
    }

    /// <summary>
    /// When the slot's source is editable, the full enum list is loaded and the earlier choice kept
    /// if it is still present. When it is not editable, the list is cut to the single source
    /// NONE. The binder is then refreshed with its flag set to true.
    /// </summary>
    private void PopulateSourceList(object e, EventArgs ea)
    {
        var g = (ComboSelector)e;
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        SynthMatrixController controller = (SynthMatrixController)GetController();
        // n is 0 when the Tag has no trailing number, and that 0 is passed to CanEditSource
        // unchanged.
        var canEditSource = controller.CanEditSource(n);
        g.BeginUpdate();
        if (canEditSource)
        {
            var selected = g.SelectedItem;
            // LoadEnumItems refills the list from the combo's own enum type, which also drops the
            // single NONE item left by the other branch.
            g.LoadEnumItems(g.GetEnumType(), LocalizedResources.GetResourceManager());

            if (selected != null && g.Items.Contains(selected))
            {
                g.SelectedItem = selected;
            }
            else
            {
                g.SelectedIndex = 0;
            }
        }
        else
        {
            g.Items.Clear();
            var type = ModulationEnums.GetSourceType();
            // The only item is NONE, which is selected at index 0 before the status line is
            // refreshed for the slot; the editable branch does not refresh the status line.
            var i = (int)ModulationEnums.EnumModulationSourcesModMatrix.NONE;
            var text = EnumNameFormatter.GetDisplayName(type, i, LocalizedResources.GetResourceManager());
            var item = new TaggedValue(
                i,
                text ?? Enum.GetName(type, i));
            g.Items.Add(item);
            g.SelectedIndex = 0;
            statusLine.RefreshFromModulation(controller.GetModulation(n), true);
        }

        g.EndUpdate();
    }
    private string fileName;

    private string GetFileName()
    {
        return fileName;
    }

    private void SetFileName(string value)
    {
        fileName = value;
    }

    /// <summary>
    /// The window title without the document: the program's name.
    /// </summary>
    private string GetTitlePrefix()
    {
        return BuildTitle();
    }

    private static bool IsCheckedRadio(RadioButton button)
    {
        return button.Checked;
    }

    private static bool IsSelectedRadio(RadioButton button)
    {
        return IsCheckedRadio(button);
    }

    private static void EndSelectorUpdate(ComboSelector selector)
    {
        selector.EndUpdate();
    }

    /// <summary>
    /// Lights the activity light of the status change; OnRefreshTick turns it off after activityLightTime
    /// milliseconds.
    /// </summary>
    private void OnStatusChanged(object sender, StatusArgs e)
    {
        // The node's enum value is used directly as the array index; activityLights has only three
        // slots.
        activityLights[(int)e.GetNode()] = activityLightTime;
    }

    /// <summary>
    /// A message of a bank transfer arrived: the synth's activity light shows it.
    /// </summary>
    private void OnSequenceChanged(object sender, SequenceChangeArgs e)
    {
        activityLights[(int)StatusArgs.NodeInfo.SynthActivity] = activityLightTime;
    }

    /// <summary>
    /// Applies the knob colour to the page buttons and the knobs, and the knobs' movement: vertical
    /// when linear, rotational otherwise.
    /// </summary>
    private sealed class ColorApplier
    {
        public Color Color;

        public bool IsLinear;

        public void Apply(RadioButton button)
        {
            // Text and the flat border take the same colour; the border colour only shows when the
            // button's FlatStyle is Flat.
            button.ForeColor = Color;
            button.FlatAppearance.BorderColor = Color;
        }

        public void Apply(KnobControl knob)
        {
            knob.PointerColor(Color);
            knob.Mode(IsLinear ? DragMode.Linear : DragMode.Circular);
            // Refresh repaints the knob immediately, so the new pointer colour and drag mode show
            // without waiting for the next paint.
            knob.Refresh();
        }
    }
}
