using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dordarix.MidiController.Service;

internal sealed partial class ConfigForm : FormBase
{
    private StatusLineBuilder controlBinder;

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

    private KnobControl knob11;

    private KnobControl knob12;

    private KnobControl knob13;

    private KnobControl knob14;

    private KnobControl knob15;

    private KnobControl knob16;

    private KnobControl knob17;

    private KnobControl knob18;

    private KnobControl knob19;

    private KnobControl knob20;

    private KnobControl knob21;

    private KnobControl knob22;

    private KnobControl knob23;

    private KnobControl knob24;

    private KnobControl knob25;

    private KnobControl knob26;

    private KnobControl knob27;

    private BitmapPanel panel01;

    private BitmapPanel panel02;

    private BitmapPanel panel03;

    private BitmapPanel panel04;

    private DimmableCheckBox checkBox01;

    private DimmableCheckBox checkBox02;

    private DimmableCheckBox checkBox03;

    private DimmableCheckBox checkBox04;

    private DimmableCheckBox checkBox05;

    private DimmableCheckBox checkBox06;

    private DimmableCheckBox checkBox07;

    private BitmapPanel panel05;

    private Label label01;

    private DimmableCheckBox checkBox08;

    private DimmableCheckBox checkBox09;

    private DimmableCheckBox checkBox10;

    private DimmableCheckBox checkBox11;

    private BitmapPanel panel06;

    private DimmableCheckBox checkBox12;

    private Label label02;

    private DimmableCheckBox checkBox13;

    private DimmableCheckBox checkBox14;

    private DimmableCheckBox checkBox15;

    private DimmableCheckBox checkBox16;

    private BitmapPanel panel07;

    private Label label03;

    private DimmableCheckBox checkBox17;

    private DimmableCheckBox checkBox18;

    private DimmableCheckBox checkBox19;

    private DimmableCheckBox checkBox20;

    private DimmableCheckBox checkBox21;

    private DimmableCheckBox checkBox22;

    private GroupPanel groupPanel1;

    private GroupPanel groupPanel2;

    private BitmapPanel panel08;

    private Label label04;

    private DimmableCheckBox checkBox23;

    private DimmableCheckBox checkBox24;

    private DimmableCheckBox checkBox25;

    private ComboSelector valueBox01;

    private ComboSelector valueBox02;

    private GroupPanel groupPanel3;

    private BitmapPanel panel09;

    private ComboSelector valueBox03;

    private DimmableCheckBox checkBox26;

    private DimmableCheckBox checkBox27;

    private DimmableCheckBox checkBox28;

    private BitmapPanel panel10;

    private ComboSelector valueBox04;

    private DimmableCheckBox checkBox29;

    private DimmableCheckBox checkBox30;

    private DimmableCheckBox checkBox31;

    private GroupPanel groupPanel4;

    private DimmableCheckBox checkBox32;

    private ComboSelector valueBox05;

    private Label label05;

    private ComboSelector valueBox06;

    private ComboSelector valueBox07;

    private ComboSelector valueBox08;

    private Label label06;

    private CanvasPanel deviceSource;

    private Timer refreshTimer;

    private ContextMenuStrip contextMenu;

    private KnobControl knob28;

    private ComboSelector valueBox09;

    private ComboSelector valueBox10;

    private Label label07;

    private Label label08;

    private Label label09;

    private KnobControl knob29;

    private ComboSelector valueBox11;

    private ComboSelector valueBox12;

    private KnobControl knob30;

    private ComboSelector valueBox13;

    private ComboSelector valueBox14;

    private KnobControl knob31;

    private ComboSelector valueBox15;

    private ComboSelector valueBox16;

    private KnobControl knob32;

    private ComboSelector valueBox17;

    private ComboSelector valueBox18;

    private KnobControl knob33;

    private ComboSelector valueBox19;

    private ComboSelector valueBox20;

    private KnobControl knob34;

    private ComboSelector valueBox21;

    private ComboSelector valueBox22;

    private KnobControl knob35;

    private ComboSelector valueBox23;

    private ComboSelector valueBox24;

    private KnobControl knob36;

    private ComboSelector valueBox25;

    private ComboSelector valueBox26;

    private KnobControl knob37;

    private ComboSelector valueBox27;

    private ComboSelector valueBox28;

    private KnobControl knob38;

    private ComboSelector valueBox29;

    private ComboSelector valueBox30;

    private KnobControl knob39;

    private ComboSelector valueBox31;

    private ComboSelector valueBox32;

    private KnobControl knob40;

    private ComboSelector valueBox33;

    private ComboSelector valueBox34;

    private KnobControl knob41;

    private ComboSelector valueBox35;

    private ComboSelector valueBox36;

    private KnobControl knob42;

    private ComboSelector valueBox37;

    private ComboSelector valueBox38;

    private KnobControl knob43;

    private ComboSelector valueBox39;

    private ComboSelector valueBox40;

    private KnobControl knob44;

    private ComboSelector valueBox41;

    private ComboSelector valueBox42;

    private KnobControl knob45;

    private ComboSelector valueBox43;

    private ComboSelector valueBox44;

    private KnobControl knob46;

    private ComboSelector valueBox45;

    private ComboSelector valueBox46;

    private KnobControl knob47;

    private ComboSelector valueBox47;

    private ComboSelector valueBox48;

    private DimmableCheckBox checkBox33;

    private Label label10;

    private DimmableCheckBox checkBox34;

    private DimmableCheckBox checkBox35;

    private DimmableCheckBox checkBox36;

    private DimmableCheckBox checkBox37;

    private DimmableCheckBox checkBox38;

    private DimmableCheckBox checkBox39;

    private DimmableCheckBox checkBox40;

    private DimmableCheckBox checkBox41;

    private DimmableCheckBox checkBox42;

    private DimmableCheckBox checkBox43;

    private DimmableCheckBox checkBox44;

    private DimmableCheckBox checkBox45;

    private DimmableCheckBox checkBox46;

    private DimmableCheckBox checkBox47;

    private DimmableCheckBox checkBox48;

    private DimmableCheckBox checkBox49;

    private DimmableCheckBox checkBox50;

    private DimmableCheckBox checkBox51;

    private DimmableCheckBox checkBox52;

    private ImageButton imageButton1;

    private ImageButton imageButton2;

    private ImageButton imageButton3;

    private ImageButton imageButton4;

    private ImageButton imageButton5;

    private ImageButton imageButton6;

    private ImageButton imageButton7;

    private ImageButton imageButton8;

    private MenuStrip mainMenu;

    private ToolStripMenuItem menuItem01;

    private ToolStripMenuItem menuItem02;

    private ToolStripMenuItem menuItem03;

    private ToolStripSeparator separator1;

    private ToolStripMenuItem menuItem04;

    private ToolStripMenuItem menuItem05;

    private ToolStripSeparator separator2;

    private ToolStripMenuItem menuItem06;

    private ToolStripMenuItem menuItem07;

    private ToolStripMenuItem menuItem08;

    private ToolStripMenuItem menuItem09;

    private ToolStripSeparator separator3;

    private ToolStripMenuItem menuItem10;

    private ToolStripMenuItem menuItem11;

    private ToolStripMenuItem menuItem12;

    private ToolStripMenuItem menuItem13;

    private ToolStripMenuItem menuItem14;

    private ToolStripSeparator separator4;

    private ToolStripMenuItem menuItem15;

    private ToolStripMenuItem menuItem16;

    private ToolStripMenuItem menuItem17;

    private ToolStripMenuItem assignMenuItem;

    private RadioButton radioButton01;

    private RadioButton radioButton02;

    private RadioButton radioButton03;

    private RadioButton radioButton04;

    private RadioButton radioButton05;

    private RadioButton radioButton06;

    private RadioButton radioButton07;

    private RadioButton radioButton08;

    private RadioButton radioButton09;

    private RadioButton radioButton10;

    private RadioButton radioButton11;

    private RadioButton radioButton12;

    private RadioButton radioButton13;

    private RadioButton radioButton14;

    private RadioButton radioButton15;

    private RadioButton radioButton16;

    private RadioButton radioButton17;

    private RadioOption option1;

    private RadioOption option2;

    private RadioOption option3;

    private RadioOption option4;

    private RadioOption option5;

    private RadioOption option6;

    private RadioOption option7;

    private RadioOption option8;

    private ToolTip toolTip;

    private ToolStripMenuItem menuItem18;

    private ToolStripMenuItem menuItem19;

    private ToolStripMenuItem menuItem20;

    private ToolStripMenuItem menuItem21;

    private SegmentBarControl colorPalette;

    private ToolStripMenuItem menuItem22;

    private ToolStripMenuItem menuItem23;

    private ToolStripMenuItem menuItem24;

    private ToolStripMenuItem menuItem25;

    private ToolStripMenuItem menuItem26;

    private ToolStripMenuItem menuItem27;

    private ToolStripMenuItem menuItem28;

    private ToolStripMenuItem menuItem29;

    private ToolStripMenuItem menuItem30;

    private SynthMatrixController controllerService;

    private Bitmap backgroundImage;

    private Bitmap lastImage;

    private Bitmap pendingImage;

    private ScreenLayout document;

    private static Func<byte, byte> primaryByteMap;

    private static Func<byte, byte> secondaryByteMap;

    private static Func<byte, byte> decodeBytes;

    private static Func<RadioButton, bool> checkedRadioPredicate;

    private static Func<RadioButton, bool> selectedRadioPredicate;

    private static Func<byte, byte> encodeBytes;

    private static Func<byte, byte> saveKeyDecoder;

    private static Func<byte, byte> importKeyDecoder;

    private static Func<byte, byte> folderKeyDecoder;

    private static Func<byte, byte> byteTransform;

    private static Action<ComboSelector> refreshAction;

    private Size minimumBaseSize = new Size(1266, 838);

    private int backgroundFlags = DateTime.DaysInMonth(11, 9) / 2 * 1000;

    private Dictionary<string, RadioButton> radioButtonsByTag = new Dictionary<string, RadioButton>();

    private Dictionary<string, KnobControl> knobsByTag = new Dictionary<string, KnobControl>();

    private int knobCount = 100;

    private int[] knobChannels = new int[3];

    private SizeF scaleFactor = new SizeF(1f, 1f);

    public ConfigForm()
    {
        this.SuspendLayout();
        this.InitializeComponent();
        this.ResumeLayout();
    }

    public ConfigForm(ScreenLayout m)
    {
        minimumBaseSize = new Size(1266, 838);
        backgroundFlags = DateTime.DaysInMonth(11, 9) / 2 * 1000;
        radioButtonsByTag = new Dictionary<string, RadioButton>();
        knobsByTag = new Dictionary<string, KnobControl>();
        knobCount = 100;
        knobChannels = new int[3];
        scaleFactor = new SizeF(1f, 1f);
        SetDocument(m);
        GetDocument().SetDeviceName(GetController().GetDeviceName());
        SuspendLayout();
        GetDocument().SetTitle(StringResolver.ResolveString(-1191081880));
        InitializeComponent();
        ResumeLayout();
    }

    public ScreenLayout GetDocument()
    {
        return document;
    }

    private void SetDocument(ScreenLayout value)
    {
        document = value;
    }

    /// <summary>
    /// Pushes the stored settings into the controller: MIDI devices, sysex delay, channel, program,
    /// automation table and knob look. If the controller is polling, polling is stopped first and
    /// EnsureInitialized runs in the finally block, so polling comes back even when a later step
    /// throws. If it was not polling, it stays stopped.
    /// </summary>
    private void ApplySettings()
    {
        var isAutomation = false;

        var model = (SynthMatrixController)GetController();
        try
        {
            if (model.IsPolling())
            {
                model.StopPolling();
                isAutomation = true;
            }

            // Each device assignment has its own try block, so a missing automation input does not
            // keep the synth input or output from being set. A failure only raises this flag, and
            // one warning is logged after the automation table is rebuilt.
            var deviceFailed = false;
            try
            {
                model.SetAutomationInputDevice(SettingsStore.GetSettings().AutomationInputDeviceName);
            }
            catch (Exception)
            {
                deviceFailed = true;
            }

            try
            {
                model.SetInputDevice(SettingsStore.GetSettings().SynthInputDeviceName);
            }
            catch (Exception)
            {
                deviceFailed = true;
            }

            try
            {
                model.SetOutputDevice(SettingsStore.GetSettings().SynthOutputDeviceName);
            }
            catch (Exception)
            {
                deviceFailed = true;
            }

            model.SetSysexTransmitDelay(SettingsStore.GetSettings().SysexTransmitDelay);
            // The settings hold the channel counting from 1, while the controller is given it
            // counting from 0. A stored channel of 1 is sent as 0.
            model.SetMidiChannel(SettingsStore.GetSettings().MidiChannel - 1);
            model.SetCurrentProgram(SettingsStore.GetSettings().EditingProgramNumber);

            // The table is cleared before it is refilled, so entries from earlier calls never pile
            // up and a removed entry really goes away. With an empty settings list the controller
            // ends up with an empty table.
            model.GetAutomationTable().Clear();
            foreach (var s in SettingsStore.GetSettings().AutomationTable)
            {
                // Each entry is "name;number" split at the last semicolon, so the name may itself
                // hold semicolons. For "Cutoff;Lo;12" the name is "Cutoff;Lo" and the number is
                // 12. An entry with no semicolon makes LastIndexOf return -1, and Substring(0, -1)
                // throws. That exception ends the whole apply in the outer catch, which also skips
                // the knob appearance step.
                var i = s.LastIndexOf(';');
                var name = s.Substring(0, i);
                var channel = s.Substring(i + 1, s.Length - i - 1);
                int i32;
                // An entry whose number does not parse is dropped quietly. A number that parses is
                // clamped to 1..128, so 0 becomes 1 and 300 becomes 128.
                if (int.TryParse(channel, out i32))
                {
                    if (i32 < 1)
                    {
                        i32 = 1;
                    }

                    if (i32 > 128)
                    {
                        i32 = 128;
                    }

                    model.GetAutomationTable().Add(new ParameterEntry(name, i32));
                }
            }

            if (deviceFailed)
            {
                Logger.WriteLine(
                    this,
                    TraceLevel.Warning,
                    StringResolver.ResolveString(-1191081955));
            }

            // This runs only when nothing above threw, because an exception jumps past it to the
            // outer catch.
            ApplyKnobAppearance(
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
            if (isAutomation)
            {
                model.EnsureInitialized();
            }
        }
    }

    /// <summary>
    /// Picking option2 makes checkBox21 dim when disabled, and any other radio clears that. The
    /// group panel always follows whichever radio raised the event.
    /// </summary>
    private void OnModeRadioChanged(object sender, EventArgs e)
    {
        var b = sender as RadioButton;
        if (b != null)
        {
            if (b == option2)
            {
                checkBox21.DimWhenDisabled(true);
            }
            else
            {
                checkBox21.DimWhenDisabled(false);
            }

            groupPanel1.SelectByRadio(b);
        }
    }

    private void OnSecondaryRadioChanged(object sender, EventArgs e)
    {
        var b = sender as RadioButton;
        if (b != null)
        {
            groupPanel2.SelectByRadio(b);
        }
    }

    /// <summary>
    /// Every change is written to the parameter first. Only for valueBox07 does the chosen LFO
    /// shape then enable or disable valueBox08 and label06, and they are enabled only for SAMPLE.
    /// </summary>
    private void OnWaveShapeChanged(object sender, EventArgs e)
    {
        var cb = sender as ComboBox;
        if (cb == null)
        {
            return;
        }

        RefreshControlValue(sender);

        if (cb == valueBox07)
        {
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

    private void OnControlChanged(object sender, EventArgs e)
    {
        RefreshControlValue(sender);
    }

    /// <summary>
    /// checkBox28 and checkBox27 act as a pair that exclude each other: checking one unchecks the
    /// other. valueBox03 is enabled only while checkBox27 is checked, and this handler always
    /// disables it. checkBox26 dims while either box is checked.
    /// </summary>
    private void OnFirstCheckBoxChanged(object sender, EventArgs e)
    {
        if (checkBox28.Checked)
        {
            // Setting Checked here can raise the partner's handler. The parameter write for this
            // sender still happens last, in OnControlChanged.
            checkBox27.Checked = false;
            valueBox03.Enabled = false;
            checkBox26.DimWhenDisabled(true);
        }
        else
        {
            valueBox03.Enabled = false;
            if (!checkBox27.Checked)
            {
                checkBox26.DimWhenDisabled(false);
            }
        }

        OnControlChanged(sender, e);
    }

    private void OnSecondCheckBoxChanged(object sender, EventArgs e)
    {
        if (checkBox27.Checked)
        {
            checkBox28.Checked = false;
            valueBox03.Enabled = true;
            checkBox26.DimWhenDisabled(true);
        }
        else
        {
            valueBox03.Enabled = false;
            if (!checkBox28.Checked)
            {
                checkBox26.DimWhenDisabled(false);
            }
        }

        OnControlChanged(sender, e);
    }

    private void OnTertiaryRadioChanged(object sender, EventArgs e)
    {
        var b = sender as RadioButton;
        if (b != null)
        {
            groupPanel3.SelectByRadio(b);
        }
    }

    private void OnQuaternaryRadioChanged(object sender, EventArgs e)
    {
        var rb = sender as RadioButton;
        if (rb != null)
        {
            groupPanel4.SelectByRadio(rb);
        }
    }

    /// <summary>
    /// This is the same exclusive pair logic for checkBox31 and checkBox30, which gate valueBox04
    /// and dim checkBox29.
    /// </summary>
    private void OnFirstPairCheckChanged(object sender, EventArgs e)
    {
        if (checkBox31.Checked)
        {
            checkBox30.Checked = false;
            valueBox04.Enabled = false;
            checkBox29.DimWhenDisabled(true);
        }
        else
        {
            valueBox04.Enabled = false;
            if (!checkBox30.Checked)
            {
                checkBox29.DimWhenDisabled(false);
            }
        }

        OnControlChanged(sender, e);
    }

    private void OnSecondPairCheckChanged(object sender, EventArgs e)
    {
        if (checkBox30.Checked)
        {
            checkBox31.Checked = false;
            valueBox04.Enabled = true;
            checkBox29.DimWhenDisabled(true);
        }
        else
        {
            valueBox04.Enabled = false;
            if (!checkBox31.Checked)
            {
                checkBox29.DimWhenDisabled(false);
            }
        }

        OnControlChanged(sender, e);
    }

    /// <summary>
    /// Only a sender that is both a Control and an IRadioSource is written. Anything else is
    /// ignored quietly. The parameter name comes from the control's Tag, so each bound control
    /// needs a string Tag.
    /// </summary>
    private void RefreshControlValue(object b)
    {
        var c = b as Control;
        var n = b as IRadioSource;
        if (c != null && n != null)
        {
            base.SetParameterValue(GetParameterName((string)c.Tag), n.Value());
            controlBinder.RefreshFromControl(n);
        }
    }

    private void OnControlMouseDown(object e, MouseEventArgs ev)
    {
        base.HandleMouseDown(e, ev);
    }

    private void OnControlMouseUp(object e, MouseEventArgs ev)
    {
        base.HandleMouseUp(e, ev);
    }

    /// <summary>
    /// Each page handler reloads that page's controls from the controller's current parameter
    /// values. A null EventArgs means the call was made in code, so the controller page is not
    /// switched. Only a real UI event changes the page, using the radio's Tag as the page name.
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

        var resultAbStat = GetParameterName((string)knob12.Tag);
        knob12.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob13.Tag);
        knob13.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob11.Tag);
        knob11.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox23.Tag);
        checkBox23.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox24.Tag);
        checkBox24.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox25.Tag);
        checkBox25.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob15.Tag);
        knob15.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob14.Tag);
        knob14.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox28.Tag);
        checkBox28.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox26.Tag);
        checkBox26.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox27.Tag);
        checkBox27.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)valueBox03.Tag);
        valueBox03.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)groupPanel3.Tag);
        groupPanel3.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob16.Tag);
        knob16.Value(GetController().GetParameter(resultAbStat).GetValue());

        // Only one control of the page is passed to the binder, which is enough for it to refresh.
        controlBinder.RefreshFromControl((IRadioSource)knob16);
    }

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

        var resultAbStat = GetParameterName((string)knob26.Tag);
        knob26.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox32.Tag);
        checkBox32.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob25.Tag);
        knob25.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)valueBox05.Tag);
        valueBox05.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)valueBox08.Tag);
        valueBox08.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob24.Tag);
        knob24.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)valueBox07.Tag);
        valueBox07.Value(GetController().GetParameter(resultAbStat).GetValue());

        controlBinder.RefreshFromControl((IRadioSource)knob26);
    }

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

        var resultAbStat = GetParameterName((string)knob27.Tag);
        knob27.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox31.Tag);
        checkBox31.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox29.Tag);
        checkBox29.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)valueBox04.Tag);
        valueBox04.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)checkBox30.Tag);
        checkBox30.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)valueBox04.Tag);
        valueBox04.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)groupPanel4.Tag);
        groupPanel4.Value(GetController().GetParameter(resultAbStat).GetValue());

        controlBinder.RefreshFromControl((IRadioSource)knob27);
    }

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

        var resultAbStat = GetParameterName((string)valueBox01.Tag);
        valueBox01.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob21.Tag);
        knob21.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob20.Tag);
        knob20.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob19.Tag);
        knob19.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob18.Tag);
        knob18.Value(GetController().GetParameter(resultAbStat).GetValue());

        resultAbStat = GetParameterName((string)knob17.Tag);
        knob17.Value(GetController().GetParameter(resultAbStat).GetValue());

        controlBinder.RefreshFromControl((IRadioSource)valueBox01);
    }

    /// <summary>
    /// This handles a change in a modulation slot's destination list. The slot number n comes from
    /// the sender's Tag, and 0, which is also what an unparsable suffix gives, means no slot and
    /// nothing is done. The sibling source, amount and quantize controls are found by a formatted
    /// name with the same n, so their names must follow that pattern or the cast or lookup fails.
    /// </summary>
    private void OnKnobValueChanged(object e, EventArgs ea)
    {
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        if (n != 0)
        {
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
            // PopulateDestinationList. If it does not parse, resultG keeps the current value and
            // nothing is sent. The controller is updated only when the previous and new
            // destinations differ.
            var resultG = combo.Value();
            int.TryParse(combo.ValueMember, out resultG);
            if (resultG != combo.Value())
            {
                var u = (SynthMatrixController)GetController();
                u.SetParameter(
                    source.Value(),
                    knob.Value(),
                    check.Value(),
                    resultG,
                    combo.Value(),
                    n);
                controlBinder.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
            }
        }
    }

    /// <summary>
    /// Returns the number after the last separator in a tag. It returns 0 when the suffix is not
    /// numeric, so callers treat 0 as "not a slot". When the separator is absent, index+1 is 0 and
    /// the whole tag is parsed.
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
    /// This handles a change in the source list. It sends the slot's source, amount, quantize and
    /// destination together, then refreshes the binder from the controller's resulting modulation,
    /// not from the controls.
    /// </summary>
    private void OnKnobCommitted(object e, EventArgs ea)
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

            SynthMatrixController u = (SynthMatrixController)GetController();
            u.SetParameter(source.Value(), knob.Value(), check.Value(), destination.Value(), n);
            controlBinder.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
        }
    }

    /// <summary>
    /// This handles a change in a slot amount knob. It ignores any sender that is not a KnobControl
    /// and any slot 0.
    /// </summary>
    private void OnKnobLevelChanged(object e)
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

            var u = (SynthMatrixController)GetController();
            u.SetParameter(source.Value(), knob.Value(), destination.Value(), n);
            controlBinder.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(n), false);
        }
    }

    /// <summary>
    ///     The ctl value changed.
    /// </summary>
    /// <param name="sender">
    ///     The sender.
    /// </param>
    /// <param name="e">
    ///     The e.
    /// </param>
    private void OnSliderChanged(object sender, EventArgs e)
    {
        var c = sender as DimmableCheckBox;
        if (c == null)
        {
            return;
        }

        var resultInt =
            ParseTrailingNumber((string)((Control)sender).Tag);
        if (resultInt != 0)
        {
            var source = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081950),
                    resultInt)];

            var destination = (ComboSelector)Controls[
                string.Format(
                    StringResolver.ResolveString(-1191081764),
                    resultInt)];

            var u = (SynthMatrixController)GetController();
            u.SetParameterQuantized(source.Value(), destination.Value(), c.Value(), resultInt);
            controlBinder.RefreshFromModulation(((SynthMatrixController)GetController()).GetModulation(resultInt), false);
        }
    }

    /// <summary>
    /// Rebuilds a slot's destination list from what the controller allows for that slot. Before
    /// rebuilding, it stores the current value in ValueMember so OnKnobValueChanged can tell
    /// whether the selection really changed.
    /// </summary>
    private void PopulateDestinationList(object e, EventArgs ea)
    {
        var g = (ComboSelector)e;
        g.ValueMember = g.Value().ToString();
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        SynthMatrixController u = (SynthMatrixController)GetController();
        IEnumerable<ModulationEnums.EnumModulationDestinations> destinations = u.GetAvailableDestinations(n);
        g.BeginUpdate();
        var so = g.SelectedItem;
        g.Items.Clear();
        var type = ModulationEnums.GetDestinationType();
        foreach (var destination in destinations)
        {
            // A missing localized name falls back to the enum member name.
            var text = EnumNameFormatter.GetDisplayName(type, (int)destination, LocalizedResources.GetResourceManager());
            var item = new TaggedValue(
                destination,
                text ?? Enum.GetName(type, destination));
            g.Items.Add(item);
        }

        // The earlier selection is kept only if an equal item is in the new list. Otherwise the
        // first item is chosen. An empty list from the controller would make setting SelectedIndex
        // to 0 throw.
        if (so != null && g.Items.Contains(so))
        {
            g.SelectedItem = so;
        }
        else
        {
            g.SelectedIndex = 0;
        }

        g.EndUpdate();
    }

    /// <summary>
    /// When the slot's source is editable, the full enum list is loaded and the earlier choice kept
    /// if it is still present. When it is not editable, the list is cut to the single source value
    /// 27. The binder is then refreshed with its flag set to true.
    /// </summary>
    private void PopulateSourceList(object e, EventArgs ea)
    {
        var g = (ComboSelector)e;
        int n = ParseTrailingNumber((string)((Control)e).Tag);
        SynthMatrixController u = (SynthMatrixController)GetController();
        var bqu = u.CanEditSource(n);
        g.BeginUpdate();
        if (bqu)
        {
            var so = g.SelectedItem;
            g.LoadEnumItems(g.GetEnumType(), LocalizedResources.GetResourceManager());

            if (so != null && g.Items.Contains(so))
            {
                g.SelectedItem = so;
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
            var i = 27;
            var text = EnumNameFormatter.GetDisplayName(type, i, LocalizedResources.GetResourceManager());
            var item = new TaggedValue(
                i,
                text ?? Enum.GetName(type, i));
            g.Items.Add(item);
            g.SelectedIndex = 0;
            controlBinder.RefreshFromModulation(u.GetModulation(n), true);
        }

        g.EndUpdate();
    }
}
