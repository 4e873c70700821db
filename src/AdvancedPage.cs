using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Settings page for the knob pointer colour and drag mode. Changes go to the preview knob at once,
/// and the stored fields only change through the setters.
/// </summary>
public sealed class AdvancedPage : UserControl, ISettingsPanel
{
    bool applied;
    System.ComponentModel.IContainer components;
    KnobControl knob;
    ColorDialog colorDialog;
    GroupBox modeGroupBox;
    Button colorButton;
    RadioButton secondModeRadioButton;
    RadioButton firstModeRadioButton;
    Color color;
    bool firstModeSelected;

    public AdvancedPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Radio buttons are set as opposites, so exactly one is checked whatever the stored flag is.
    /// </summary>
    public void Initialize()
    {
        knob.PointerColor(GetColor());
        firstModeRadioButton.Checked = GetFirstModeSelected();
        secondModeRadioButton.Checked = !GetFirstModeSelected();

        applied = true;
    }

    /// <summary>
    /// Any mode other than Linear is stored as the second mode.
    /// </summary>
    public void SaveSettings()
    {
        SetColor(knob.PointerColor());
        SetFirstModeSelected(knob.Mode() == DragMode.Linear);
    }

    public bool IsInitialized
    {
        get { return applied; }
        private set { applied = value; }
    }

    /// <summary>
    /// A light shade of the page's background colour, for text and borders drawn on it.
    /// </summary>
    public Color BackColorLight() { return ControlPaint.LightLight(BackColor); }

    public Color GetColor() { return color; }

    public void SetColor(Color value) { color = value; }

    public bool GetFirstModeSelected() { return firstModeSelected; }

    public void SetFirstModeSelected(bool value) { firstModeSelected = value; }

    void OnColorButtonClick(object sender, EventArgs e)
    {
        colorDialog.AllowFullOpen = true;
        colorDialog.AnyColor = true;
        colorDialog.FullOpen = true;
        colorDialog.Color = knob.PointerColor();

        if (colorDialog.ShowDialog() == DialogResult.OK)
        {
            knob.PointerColor(colorDialog.Color);
            knob.Refresh();
        }
    }

    /// <summary>
    /// Only the first button's event is wired, so unchecking it is read as the second mode being
    /// chosen.
    /// </summary>
    void OnFirstModeCheckedChanged(object sender, EventArgs e)
    {
        if (firstModeRadioButton.Checked)
        {
            knob.Mode(DragMode.Linear);
        }
        else
        {
            knob.Mode(DragMode.Circular);
        }

        knob.Refresh();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        knob = new KnobControl();
        colorDialog = new ColorDialog();
        modeGroupBox = new GroupBox();
        secondModeRadioButton = new RadioButton();
        firstModeRadioButton = new RadioButton();
        colorButton = new Button();
        modeGroupBox.SuspendLayout();
        SuspendLayout();
        knob.Location = new Point(6, 19);
        knob.Maximum = 255;
        knob.Minimum = 0;
        knob.Name = StringResolver.ResolveString(-1191073356);
        knob.TickPositions(new int[] { 0, 29, 57, 85, 114, 142, 170, 199, 227, 255 });
        knob.Mode(DragMode.Linear);
        knob.Size = new Size(40, 40);
        knob.Step = 1;
        knob.TabIndex = 0;
        knob.Value = 127;
        modeGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        modeGroupBox.Controls.Add(secondModeRadioButton);
        modeGroupBox.Controls.Add(firstModeRadioButton);
        modeGroupBox.Controls.Add(colorButton);
        modeGroupBox.Controls.Add(knob);
        modeGroupBox.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f, FontStyle.Bold);
        modeGroupBox.ForeColor = Color.White;
        modeGroupBox.Location = new Point(3, 3);
        modeGroupBox.Name = StringResolver.ResolveString(-1191073376);
        modeGroupBox.Size = new Size(744, 104);
        modeGroupBox.TabIndex = 7;
        modeGroupBox.TabStop = false;
        modeGroupBox.Tag = string.Empty;
        modeGroupBox.Text = StringResolver.ResolveString(-1191074220);
        secondModeRadioButton.AutoSize = true;
        secondModeRadioButton.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        secondModeRadioButton.Location = new Point(240, 32);
        secondModeRadioButton.Name = StringResolver.ResolveString(-1191074240);
        secondModeRadioButton.Size = new Size(111, 17);
        secondModeRadioButton.TabIndex = 3;
        secondModeRadioButton.TabStop = true;
        secondModeRadioButton.Text = StringResolver.ResolveString(-1191074185);
        secondModeRadioButton.UseVisualStyleBackColor = true;
        firstModeRadioButton.AutoSize = true;
        firstModeRadioButton.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        firstModeRadioButton.Location = new Point(132, 32);
        firstModeRadioButton.Name = StringResolver.ResolveString(-1191074193);
        firstModeRadioButton.Size = new Size(102, 17);
        firstModeRadioButton.TabIndex = 2;
        firstModeRadioButton.TabStop = true;
        firstModeRadioButton.Text = StringResolver.ResolveString(-1191074304);
        firstModeRadioButton.UseVisualStyleBackColor = true;
        firstModeRadioButton.CheckedChanged += new EventHandler(OnFirstModeCheckedChanged);
        colorButton.BackColor = SystemColors.Control;
        colorButton.FlatStyle = FlatStyle.Flat;
        colorButton.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        colorButton.ForeColor = Color.Black;
        colorButton.Location = new Point(52, 27);
        colorButton.Name = StringResolver.ResolveString(-1191074250);
        colorButton.Size = new Size(75, 26);
        colorButton.TabIndex = 1;
        colorButton.Text = StringResolver.ResolveString(-1191074261);
        colorButton.UseVisualStyleBackColor = false;
        colorButton.Click += new EventHandler(OnColorButtonClick);
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(54, 54, 62);
        Controls.Add(modeGroupBox);
        MinimumSize = new Size(750, 350);
        Name = StringResolver.ResolveString(-1191074088);
        Size = new Size(750, 350);
        modeGroupBox.ResumeLayout(false);
        modeGroupBox.PerformLayout();
        ResumeLayout(false);
    }
}
