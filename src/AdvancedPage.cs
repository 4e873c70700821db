/*
 * Settings page with a knob preview whose pointer colour and drag mode the user edits, with the
 * stored colour and linear-movement flag kept in two fields. Initialize copies those fields onto
 * the knob and the radio buttons and marks the page initialized. The colour button and the linear
 * radio button then change only the knob. SaveSettings copies the knob's current state back into
 * the fields, so edits reach the fields only when it runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class AdvancedPage : UserControl, ISettingsPanel
{
    bool initialized;
    System.ComponentModel.IContainer components;
    KnobControl knob;
    ColorDialog colorDialog;
    GroupBox modeGroupBox;
    Button colorButton;
    RadioButton rotationalRadioButton;
    RadioButton linearRadioButton;
    Color color;
    bool linearMovement;

    public AdvancedPage()
    {
        InitializeComponent();
    }

    public void Initialize()
    {
        // The radio buttons are set as a complementary pair, so exactly one of them shows the
        // stored mode.
        knob.PointerColor(GetColor());
        linearRadioButton.Checked = GetLinearMovement();
        rotationalRadioButton.Checked = !GetLinearMovement();

        initialized = true;
    }

    /// <summary>
    /// Any mode other than Linear is stored as rotational.
    /// </summary>
    public void SaveSettings()
    {
        // Reads back from the knob rather than from the controls, because the colour dialog and
        // the mode button write only to the knob.
        SetColor(knob.PointerColor());
        SetLinearMovement(knob.Mode() == DragMode.Linear);
    }

    public bool IsInitialized
    {
        get { return initialized; }
        private set { initialized = value; }
    }

    /// <summary>
    /// A light shade of the page's background colour, for text and borders drawn on it.
    /// </summary>
    public Color BackColorLight() { return ControlPaint.LightLight(BackColor); }

    public Color GetColor() { return color; }

    public void SetColor(Color value) { color = value; }

    public bool GetLinearMovement() { return linearMovement; }

    public void SetLinearMovement(bool value) { linearMovement = value; }

    void OnColorButtonClick(object sender, EventArgs e)
    {
        // The dialog opens with the custom-colour section expanded and starts from the knob's
        // current pointer colour; any result other than OK leaves the knob unchanged.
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
    /// Only the linear button's event is wired, so unchecking it is read as the rotational mode
    /// being chosen.
    /// </summary>
    void OnLinearCheckedChanged(object sender, EventArgs e)
    {
        if (linearRadioButton.Checked)
        {
            knob.Mode(DragMode.Linear);
        }
        else
        {
            knob.Mode(DragMode.Circular);
        }

        // Refresh redraws the knob at once so the new drag mode shows without waiting for another
        // paint.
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
        rotationalRadioButton = new RadioButton();
        linearRadioButton = new RadioButton();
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
        modeGroupBox.Controls.Add(rotationalRadioButton);
        modeGroupBox.Controls.Add(linearRadioButton);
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
        rotationalRadioButton.AutoSize = true;
        rotationalRadioButton.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        rotationalRadioButton.Location = new Point(240, 32);
        rotationalRadioButton.Name = StringResolver.ResolveString(-1191074240);
        rotationalRadioButton.Size = new Size(111, 17);
        rotationalRadioButton.TabIndex = 3;
        rotationalRadioButton.TabStop = true;
        rotationalRadioButton.Text = StringResolver.ResolveString(-1191074185);
        rotationalRadioButton.UseVisualStyleBackColor = true;
        linearRadioButton.AutoSize = true;
        linearRadioButton.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        linearRadioButton.Location = new Point(132, 32);
        linearRadioButton.Name = StringResolver.ResolveString(-1191074193);
        linearRadioButton.Size = new Size(102, 17);
        linearRadioButton.TabIndex = 2;
        linearRadioButton.TabStop = true;
        linearRadioButton.Text = StringResolver.ResolveString(-1191074304);
        linearRadioButton.UseVisualStyleBackColor = true;
        linearRadioButton.CheckedChanged += new EventHandler(OnLinearCheckedChanged);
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
