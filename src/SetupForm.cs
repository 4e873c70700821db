/*
 * Runs a settings dialog with three pages chosen by radio buttons, but only after a load-time
 * check passes. On load it reads a data file from the common application data folder, checks a
 * trailing SHA-256 digest over the rest, pulls a bitmap out of the payload, runs it through
 * StreamTransformer to get text, and tests fixed character relations in that text. Any failure
 * raises LoadException, and the form does not finish loading. Pages are created lazily and hosted
 * in one TableLayoutPanel, where switching hides them rather than removing them, and every hosted
 * page saves its settings when OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;

sealed class SetupForm : Form
{
    /// <summary>
    /// Owns the components built with a container, the context menu and tooltip, so Dispose can
    /// release them together.
    /// </summary>
    IContainer components;
    Button okButton;
    Button cancelButton;
    ContextMenuStrip contextMenuStrip;
    ToolStripMenuItem toolStripMenuItem;
    ToolTip toolTip;
    TableLayoutPanel tableLayoutPanel;
    RadioButton firstPageRadioButton;
    RadioButton secondPageRadioButton;
    RadioButton thirdPageRadioButton;

    public SetupForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Cached first page; it stays null until GetFirstPage first runs and is then reused, so its
    /// state survives switching away and back.
    /// </summary>
    MidiMappingPanel midiMappingPanel;
    public MidiMappingPanel GetFirstPage()
    {
        if (midiMappingPanel == null)
            midiMappingPanel = new MidiMappingPanel();
        return midiMappingPanel;
    }
    /// <summary>
    /// Replaces the cached page outright; the next GetFirstPage returns this value, or builds a
    /// fresh page if the value is null.
    /// </summary>
    void RestoreFirstPage(MidiMappingPanel value)
    {
        midiMappingPanel = value;
    }

    AdvancedPage advancedPage;
    public AdvancedPage GetSecondPage()
    {
        if (advancedPage == null)
            advancedPage = new AdvancedPage();
        return advancedPage;
    }
    void RestoreSecondPage(AdvancedPage value)
    {
        advancedPage = value;
    }

    PlaceholderPanel placeholderPanel;
    public PlaceholderPanel GetThirdPage()
    {
        if (placeholderPanel == null)
            placeholderPanel = new PlaceholderPanel();
        return placeholderPanel;
    }
    void RestoreThirdPage(PlaceholderPanel value)
    {
        placeholderPanel = value;
    }

    /// <summary>
    /// Saves every control hosted in tableLayoutPanel, which after SwitchControl means each page
    /// shown at least once, since switching hides pages instead of removing them. Cast throws
    /// InvalidCastException if a hosted control does not implement ISettingsPanel. The dialog
    /// closes with OK through the button's DialogResult, not here.
    /// </summary>
    void OkClicked(object sender, EventArgs e)
    {
        List<ISettingsPanel> settingsPanels = tableLayoutPanel.Controls.Cast<ISettingsPanel>().ToList();
        settingsPanels.ForEach(q => { q.SaveSettings(); });
    }

    /// <summary>
    /// Sets the result explicitly; on a modal dialog this closes the form, matching the
    /// DialogResult already set on the button.
    /// </summary>
    void CancelClicked(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Every check runs before base.OnLoad, so Load handlers and the first page appear only if all
    /// checks pass; each caught failure is rethrown as a LoadException with an empty message.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        Byte[] fileBytes;
        try
        {
            // Byte table for the file name; each byte is shifted by 19 before ASCII decoding, and
            // the name is joined to the common application data path.
            Byte[] fileName = { 101, 93, 89, 92, 95, 82, 95, 27, 89, 86, 80 };
            String appDataPath = Application.CommonAppDataPath;
            System.Text.Encoding appEncoding = System.Text.Encoding.ASCII;
            Byte[] appNameBytes = fileName;
            // Any failure to open or decrypt the file, whatever its cause, is caught by the bare
            // catch and replaced with LoadException.
            fileBytes = FileLoader.DecryptStreamToByteArray(Path.Combine(appDataPath, appEncoding.GetString(appNameBytes.Select(q => (byte)(q + 19)).ToArray())));
        }
        catch
        {
            String failMessage = String.Empty;
            throw new LoadException(failMessage);
        }
        // December 2001 has 31 days, so this is 32, the byte length of a SHA-256 digest; the
        // file's last 32 bytes are the stored digest, and everything before them is the hashed
        // payload. A file under 32 bytes makes the copy below throw ArgumentOutOfRangeException
        // outside any catch.
        int SHALength = DateTime.DaysInMonth(2001, 12) + 1;
        Byte[] SHABytes = new Byte[SHALength];
        Array.Copy(fileBytes, fileBytes.Length - SHALength, SHABytes, 0, SHALength);

        Byte[] CalcBytes = new Byte[fileBytes.Length - SHALength];
        Array.Copy(fileBytes, 0, CalcBytes, 0, CalcBytes.Length);

        Byte[] calcByteHash = null;
        using (SHA256Managed hash = new SHA256Managed())
        {
            calcByteHash = hash.ComputeHash(CalcBytes);
            hash.Clear();
        }
        // HashVerifier compares the computed digest with the stored one; a mismatch means the
        // payload no longer matches its digest.
        if (!HashVerifier.ByteArrayCompare(calcByteHash, SHABytes))
        {
            String failMessage = String.Empty;
            throw new LoadException(failMessage);
        }
        // The payload starts with a 4-byte Int32, read in machine byte order by BitConverter,
        // giving the length of a block that is skipped; the bitmap is whatever follows that block.
        // For example, a 1000-byte payload with header value 100 skips bytes 4 to 103 and decodes
        // the 896 bytes from offset 104. A header that is negative or larger than the payload
        // makes the allocation or copy throw outside the catch blocks.
        Byte[] sizeBytes = new Byte[4];
        Array.Copy(CalcBytes, sizeBytes, 4);
        int imageByteLength = BitConverter.ToInt32(sizeBytes, 0);
        int textByteLength = CalcBytes.Length - imageByteLength - 4;
        Byte[] imageByteArray = new Byte[textByteLength];
        Array.Copy(CalcBytes, 4 + imageByteLength, imageByteArray, 0, textByteLength);
        Bitmap sourceBitmap;
        // Bitmap.FromStream runs while the stream is open; an unreadable image becomes
        // LoadException.
        using (MemoryStream memoryStream = new MemoryStream(imageByteArray))
        {
            try
            {
                sourceBitmap = (Bitmap)Bitmap.FromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception)
            {
                String failMessage = String.Empty;
                throw new LoadException(failMessage);
            }
        }

        String[] iqq = new String[50]
                   {
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102430)};
        // Walks a growing series from 9, multiplying by 1.23 each pass and flooring, and keeps the
        // last floor not above a random target from 25 to 48; that floor indexes the table. The
        // floors run 11, 13, 16, 20, 25, 31, 38, 47, 57, so the index is 25, 31, 38 or 47. All
        // four entries resolve the same id, so the result does not depend on the random value. The
        // loop ends within nine passes because the series passes 48 by then.
        Random rand1dd = new Random((int)DateTime.Now.Ticks);
        int count1dd = rand1dd.Next(25, 49);
        int initValue1dd = 9;
        double grow1dd = 0.23;
        Double curValue1dd = initValue1dd;
        bool found1dd = false;
        int last1dd = 0;
        String xxjj = null;
        while (!found1dd) // if we haven't found it yet
        {
            curValue1dd += grow1dd * curValue1dd;
            int intCurValue1dd = (int)Math.Floor(curValue1dd);
            if (intCurValue1dd > count1dd) // if it is bigger than the target
            {
                xxjj = iqq[last1dd];  // save it as the best approx.
                found1dd = true;  // end the search
            }
            else
                last1dd = intCurValue1dd;
        }

        String[] iqq2 = new String[50]
                   {
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102433),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191101554),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102379),
                       StringResolver.ResolveString(-1191102228),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102344),
                       StringResolver.ResolveString(-1191102263),
                       StringResolver.ResolveString(-1191102430),
                       StringResolver.ResolveString(-1191102430)};
        // Same search starting from 3 with growth 0.37 and a target from 16 to 48. The floors run
        // 4, 5, 7, 10, 14, 19, 27, 37, 51, so the index is 14, 19, 27 or 37, and those entries all
        // resolve the same id.
        rand1dd = new Random((int)DateTime.Now.Ticks);
        int count2dd = rand1dd.Next(16, 49);
        int initValue2dd = 3;
        double grow2dd = 0.37;
        Double curValue2dd = initValue2dd;
        bool found2dd = false;
        int last2dd = 0;
        String xxjj2 = null;
        while (!found2dd) // if we haven't found it yet
        {
            curValue2dd += grow2dd * curValue2dd;
            int intCurValue2dd = (int)Math.Floor(curValue2dd);
            if (intCurValue2dd > count2dd) // if it is bigger than the target
            {
                xxjj2 = iqq2[last2dd];  // save it as the best approx.
                found2dd = true;  // end the search
            }
            else
                last2dd = intCurValue2dd;
        }



        // The chosen string is encoded as UTF-16 and wrapped in a stream that is passed, with the
        // bitmap, to StreamTransformer, which writes its output into decryptOutputStream; because
        // the parameter is ref, the transform may also replace that stream.
        Byte[] AAA = System.Text.Encoding.Unicode.GetBytes(xxjj2);
        try
        {
            using (MemoryStream outputStream = new MemoryStream(AAA))
            {

                Stream decryptOutputStream = new MemoryStream();
                StreamTransformer.Transform(sourceBitmap, outputStream, ref decryptOutputStream);
                // Rewinds so ReadToEnd starts at the beginning wherever the transform left the
                // position; the output is read back as UTF-16.
                decryptOutputStream.Seek(0, SeekOrigin.Begin);
                using (StreamReader decryptInputStream = new StreamReader(decryptOutputStream, System.Text.Encoding.Unicode))
                {
                    xxjj = decryptInputStream.ReadToEnd();
                    decryptInputStream.Close();
                }
            }
        }
        catch (Exception)
        {
            String failMessage = String.Empty;
            throw new LoadException(failMessage);
        }
        // The decoded text must meet fixed relations: characters 4 and 25 are equal; character 9's
        // code equals 104 + 9; character 17's code equals character 9's code minus 104, plus 51,
        // plus 31; character 1 is not the lowercase first letter of String's type name; and
        // character 9 is one above character 6. The indexing assumes at least 26 characters, and
        // shorter text throws IndexOutOfRangeException rather than LoadException.
        int StrAmp = 9;
        Boolean ReallyTest = Convert.ToInt32(xxjj[StrAmp]) - 104 == StrAmp;
        if (xxjj[4] != xxjj[25] || !ReallyTest|| Convert.ToInt32(xxjj[17]) != Convert.ToInt32(xxjj[StrAmp]) - 104+51+ DateTime.DaysInMonth(2001, 12) || xxjj[1] == typeof(String).Name.ToLower()[0] || xxjj[9] != xxjj[6] + 1)
        {
            String failMessage = String.Empty;
            throw new LoadException(failMessage);
        }


        // Calling GetSecondPage here creates the advanced page before it is shown, and its light
        // colour replaces the designer colours for the radio button text and borders.
        firstPageRadioButton.ForeColor = GetSecondPage().BackColorLight();
        firstPageRadioButton.FlatAppearance.BorderColor = GetSecondPage().BackColorLight();
        secondPageRadioButton.ForeColor = GetSecondPage().BackColorLight();
        secondPageRadioButton.FlatAppearance.BorderColor = GetSecondPage().BackColorLight();
        thirdPageRadioButton.ForeColor = GetSecondPage().BackColorLight();
        thirdPageRadioButton.FlatAppearance.BorderColor = GetSecondPage().BackColorLight();

        // base.OnLoad raises the Load event only now, after the checks pass. The first page is
        // then shown to match firstPageRadioButton, which starts checked.
        base.OnLoad(e);
        SwitchControl(GetFirstPage());
    }

    /// <summary>
    /// Each radio handler also fires when its button becomes unchecked, so the Checked test makes
    /// only the newly selected button switch pages.
    /// </summary>
    void RadioButtonFirstPageChanged(object sender, EventArgs e)
    {
        if (firstPageRadioButton.Checked)
            SwitchControl(GetFirstPage());
    }

    void RadioButtonSecondPageChanged(object sender, EventArgs e)
    {
        if (secondPageRadioButton.Checked)
            SwitchControl(GetSecondPage());
    }

    void RadioButtonThirdPageChanged(object sender, EventArgs e)
    {
        if (thirdPageRadioButton.Checked)
            SwitchControl(GetThirdPage());
    }

    /// <summary>
    /// Hides every control in tableLayoutPanel, then parents, docks and shows the requested page.
    /// Pages stay in the panel while hidden, so their state is kept and OkClicked still reaches
    /// them. Initialize runs once per page, guarded by IsInitialized. The as cast gives null for a
    /// control without ISettingsPanel, which then throws NullReferenceException. Layout is
    /// suspended on both the form and the page, so the change is laid out once.
    /// </summary>
    void SwitchControl(UserControl newControl)
    {
        SuspendLayout();
        newControl.SuspendLayout();

        List<Control> controls = tableLayoutPanel.Controls.Cast<Control>().ToList();
        controls.ForEach(q => { q.Visible = false; });

        newControl.Parent = tableLayoutPanel;
        newControl.Dock = DockStyle.Fill;
        var settingsPanel = newControl as ISettingsPanel;
        if (!settingsPanel.IsInitialized)
            settingsPanel.Initialize();
        newControl.Visible = true;
        newControl.ResumeLayout();

        ResumeLayout();
    }

    /// <summary>
    /// Disposes the container-owned components only when called through Dispose, not from the
    /// finalizer, then lets the base class release the child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls, applies layout and text from the form's resources by name, and wires
    /// the button and radio handlers; AcceptButton and CancelButton map Enter and Escape to OK and
    /// Cancel. Only the first radio button starts checked, and all three share the form as parent,
    /// so they act as one group.
    /// </summary>
    void InitializeComponent()
    {
        components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupForm));
        okButton = new Button();
        cancelButton = new Button();
        contextMenuStrip = new ContextMenuStrip(components);
        toolStripMenuItem = new ToolStripMenuItem();
        toolTip = new ToolTip(components);
        tableLayoutPanel = new TableLayoutPanel();
        firstPageRadioButton = new RadioButton();
        secondPageRadioButton = new RadioButton();
        thirdPageRadioButton = new RadioButton();
        contextMenuStrip.SuspendLayout();
        SuspendLayout();

        resources.ApplyResources(okButton, StringResolver.ResolveString(-1191073535));
        okButton.BackColor = Color.FromArgb(203, 203, 203);
        okButton.DialogResult = DialogResult.OK;
        okButton.Name = StringResolver.ResolveString(-1191073535);
        okButton.UseVisualStyleBackColor = false;
        okButton.Click += new EventHandler(OkClicked);

        resources.ApplyResources(cancelButton, StringResolver.ResolveString(-1191073487));
        cancelButton.BackColor = Color.FromArgb(203, 203, 203);
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Name = StringResolver.ResolveString(-1191073487);
        cancelButton.UseVisualStyleBackColor = false;
        cancelButton.Click += new EventHandler(CancelClicked);

        contextMenuStrip.Items.AddRange(new ToolStripItem[] { toolStripMenuItem });
        contextMenuStrip.Name = StringResolver.ResolveString(-1191072546);
        resources.ApplyResources(contextMenuStrip, StringResolver.ResolveString(-1191072546));

        toolStripMenuItem.Name = StringResolver.ResolveString(-1191072543);
        resources.ApplyResources(toolStripMenuItem, StringResolver.ResolveString(-1191072543));

        toolTip.AutoPopDelay = 10000;
        toolTip.InitialDelay = 500;
        toolTip.ReshowDelay = 100;

        resources.ApplyResources(tableLayoutPanel, StringResolver.ResolveString(-1191073499));
        tableLayoutPanel.Name = StringResolver.ResolveString(-1191073499);

        resources.ApplyResources(firstPageRadioButton, StringResolver.ResolveString(-1191073315));
        firstPageRadioButton.BackColor = Color.FromArgb(54, 54, 62);
        firstPageRadioButton.Checked = true;
        firstPageRadioButton.FlatAppearance.BorderColor = Color.FromArgb(102, 181, 255);
        firstPageRadioButton.FlatAppearance.CheckedBackColor = Color.FromArgb(77, 77, 85);
        firstPageRadioButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(77, 77, 85);
        firstPageRadioButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(77, 77, 85);
        firstPageRadioButton.ForeColor = Color.FromArgb(102, 181, 255);
        firstPageRadioButton.Name = StringResolver.ResolveString(-1191073315);
        firstPageRadioButton.TabStop = true;
        firstPageRadioButton.Tag = String.Empty;
        firstPageRadioButton.UseVisualStyleBackColor = false;
        firstPageRadioButton.CheckedChanged += new EventHandler(RadioButtonFirstPageChanged);

        resources.ApplyResources(secondPageRadioButton, StringResolver.ResolveString(-1191073293));
        secondPageRadioButton.BackColor = Color.FromArgb(54, 54, 62);
        secondPageRadioButton.FlatAppearance.BorderColor = Color.FromArgb(102, 181, 255);
        secondPageRadioButton.FlatAppearance.CheckedBackColor = Color.FromArgb(77, 77, 85);
        secondPageRadioButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(77, 77, 85);
        secondPageRadioButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(77, 77, 85);
        secondPageRadioButton.ForeColor = Color.FromArgb(102, 181, 255);
        secondPageRadioButton.Name = StringResolver.ResolveString(-1191073293);
        secondPageRadioButton.Tag = String.Empty;
        secondPageRadioButton.UseVisualStyleBackColor = false;
        secondPageRadioButton.CheckedChanged += new EventHandler(RadioButtonSecondPageChanged);

        resources.ApplyResources(thirdPageRadioButton, StringResolver.ResolveString(-1191073305));
        thirdPageRadioButton.BackColor = Color.FromArgb(54, 54, 62);
        thirdPageRadioButton.FlatAppearance.BorderColor = Color.FromArgb(102, 181, 255);
        thirdPageRadioButton.FlatAppearance.CheckedBackColor = Color.FromArgb(77, 77, 85);
        thirdPageRadioButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(77, 77, 85);
        thirdPageRadioButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(77, 77, 85);
        thirdPageRadioButton.ForeColor = Color.FromArgb(102, 181, 255);
        thirdPageRadioButton.Name = StringResolver.ResolveString(-1191073305);
        thirdPageRadioButton.Tag = String.Empty;
        thirdPageRadioButton.UseVisualStyleBackColor = false;
        thirdPageRadioButton.CheckedChanged += new EventHandler(RadioButtonThirdPageChanged);

        AcceptButton = okButton;
        resources.ApplyResources(this, StringResolver.ResolveString(-1191077466));
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(54, 54, 62);
        CancelButton = cancelButton;
        Controls.Add(thirdPageRadioButton);
        Controls.Add(cancelButton);
        Controls.Add(secondPageRadioButton);
        Controls.Add(firstPageRadioButton);
        Controls.Add(tableLayoutPanel);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.ResolveString(-1191073405);
        ShowIcon = false;
        ShowInTaskbar = false;
        contextMenuStrip.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}

/// <summary>
/// Returns true when the current process's name begins with the string StringResolver returns for a
/// fixed id; StartsWith(string) makes the comparison case-sensitive and culture-sensitive.
/// </summary>
public static class ProcessGuard
{
    public static Boolean IsRunningProcess()
    {
        Process proc = Process.GetCurrentProcess();
        return proc != null && proc.ProcessName.StartsWith(StringResolver.ResolveString(-1191115562));
    }
}
