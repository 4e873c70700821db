/*
 * A fixed-size form where the user picks a file, by typing a path or through the browse button,
 * and presses Send to copy it into Application.CommonAppDataPath. Send first checks that the path
 * exists; if it does not, an error box is shown and the form stays open. The error message, the
 * target file name and the open-dialog filter are each kept as byte arrays, mapped byte by byte
 * through the matching nested key class's Unshift and read as ASCII. Setting DialogResult to OK
 * after the copy is what closes the form for the caller.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Dordarix.MidiController.Service;

using Xplorer.Service.Settings;

using Xplorer.Service;

using System.Text;

using System.Linq;

internal sealed partial class CopyFileDialog
    : Form
{
    /// <summary>
    /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
    /// </summary>
    private IContainer components;

    private Label innerActionChangeAdress;

    private Label innerActionChangeLabel;

    private PictureBox innerActionChangePic;

    private Button innerActionChangeBrowse;

    private TextBox innerActionChangeText;

    private Button innerActionChange;

    private Button innerActionChangeCancel;

    public CopyFileDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Wired to the Send button; the single-underscore handler below belongs to Cancel.
    /// </summary>
    private void innerActionChange__Click(object sender, EventArgs e)
    {
        if (!System.IO.File.Exists(innerActionChangeText.Text))
        {
            var shiftKeyA = new ShiftKeyA();
            // The shift is set before Select runs Unshift over the bytes.
            shiftKeyA.shiftA = 14;
            byte[] ord = new byte[] {
                101, 128, 125, 124, 117, 46, 122, 119, 113, 115, 124, 113,
                115, 46, 121, 115, 135, 46, 116, 119, 122, 115
             };
            string messageText = Encoding.ASCII.GetString(ord.Select(shiftKeyA.Unshift).ToArray());
            MessageBox.Show(messageText,
                "Support Help", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }

        var shiftKeyB = new ShiftKeyB();
        shiftKeyB.shiftB = 10;
        byte[] j = new byte[] {
            130, 122, 118, 121, 124, 111, 124, 56, 118, 115, 109
        };
        string targetFileName = Encoding.ASCII.GetString(j.Select(shiftKeyB.Unshift).ToArray());
        // File.Copy without an overwrite flag throws IOException if a file with the target name
        // already exists, and DialogResult then stays unset.
        File.Copy(innerActionChangeText.Text, Path.Combine(Application.CommonAppDataPath,
            targetFileName));

        this.DialogResult = DialogResult.OK;
    }

    private void innerActionChange_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    private void innerActionChangeBrowse_Click(object sender, EventArgs e)
    {
        var shiftKeyC = new ShiftKeyC();
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.CheckFileExists = true;
        shiftKeyC.shiftC = 41;
        byte[] filterBytes = new byte[] {
           117, 146, 140, 142, 151, 140, 142, 73, 143, 146, 149, 142, 156, 73,
            81, 83, 87, 149, 146, 140, 82, 165, 83, 87, 149, 146, 140, 165, 106,
            149, 149, 73, 143, 146, 149, 142, 156, 73, 81, 83, 87, 83, 82, 165,
            83, 87, 83
         };
        string filter = Encoding.ASCII.GetString(filterBytes.Select(shiftKeyC.Unshift).ToArray());
        ofd.Filter = filter;
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            innerActionChangeText.Text = ofd.FileName;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Also makes Enter trigger Send and Esc trigger Cancel, through AcceptButton and CancelButton.
    /// </summary>
    private void InitializeComponent()
    {
        innerActionChangeAdress = new Label();
        innerActionChangeLabel = new Label();
        innerActionChangePic = new PictureBox();
        innerActionChangeBrowse = new Button();
        innerActionChangeText = new TextBox();
        innerActionChange = new Button();
        innerActionChangeCancel = new Button();
        ((System.ComponentModel.ISupportInitialize)innerActionChangePic).BeginInit();
        this.SuspendLayout();
        // 
        // innerActionChangeAdress
        // 
        innerActionChangeAdress.Location = new System.Drawing.Point(146, 34);
        innerActionChangeAdress.Name = "label2";
        innerActionChangeAdress.Size = new System.Drawing.Size(326, 31);
        innerActionChangeAdress.TabIndex = 0;
        innerActionChangeAdress.Text = "Please select the trace file (*.log) to send to the address shown next box. Please press send button to sent to the support address.";
        // 
        // innerActionChangeLabel
        // 
        innerActionChangeLabel.AutoSize = true;
        innerActionChangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        innerActionChangeLabel.Location = new System.Drawing.Point(146, 9);
        innerActionChangeLabel.Name = "label1";
        innerActionChangeLabel.Size = new System.Drawing.Size(243, 13);
        innerActionChangeLabel.TabIndex = 1;
        innerActionChangeLabel.Text = "Upload Help to support email address (GDPR case)";
        // 
        // innerActionChangePic
        // 
        innerActionChangePic.Dock = System.Windows.Forms.DockStyle.Left;
        innerActionChangePic.Image = (System.Drawing.Image)LocalizedResources.ResourceImage01();
        innerActionChangePic.Location = new System.Drawing.Point(0, 0);
        innerActionChangePic.Name = "pictureBox3";
        innerActionChangePic.Size = new System.Drawing.Size(140, 275);
        innerActionChangePic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        innerActionChangePic.TabIndex = 2;
        innerActionChangePic.TabStop = false;
        // 
        // innerActionChangeBrowse
        // 
        innerActionChangeBrowse.BackColor = System.Drawing.SystemColors.Control;
        innerActionChangeBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        innerActionChangeBrowse.Location = new System.Drawing.Point(442, 66);
        innerActionChangeBrowse.Name = "button1";
        innerActionChangeBrowse.Size = new System.Drawing.Size(30, 23);
        innerActionChangeBrowse.TabIndex = 3;
        innerActionChangeBrowse.Text = "...";
        innerActionChangeBrowse.UseVisualStyleBackColor = false;
        innerActionChangeBrowse.Click += new System.EventHandler(this.innerActionChangeBrowse_Click);
        // 
        // innerActionChangeText
        // 
        innerActionChangeText.Location = new System.Drawing.Point(149, 68);
        innerActionChangeText.Name = "textBox1";
        innerActionChangeText.Size = new System.Drawing.Size(287, 20);
        innerActionChangeText.TabIndex = 4;
        // 
        // innerActionChange
        // 
        innerActionChange.BackColor = System.Drawing.SystemColors.Control;
        innerActionChange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        innerActionChange.Location = new System.Drawing.Point(316, 240);
        innerActionChange.Name = "button2";
        innerActionChange.Size = new System.Drawing.Size(75, 23);
        innerActionChange.TabIndex = 5;
        innerActionChange.Text = "Send";
        innerActionChange.UseVisualStyleBackColor = false;
        innerActionChange.Click += new System.EventHandler(this.innerActionChange__Click);
        // 
        // innerActionChangeCancel
        // 
        innerActionChangeCancel.BackColor = System.Drawing.SystemColors.Control;
        innerActionChangeCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        innerActionChangeCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        innerActionChangeCancel.Location = new System.Drawing.Point(397, 240);
        innerActionChangeCancel.Name = "button3";
        innerActionChangeCancel.Size = new System.Drawing.Size(75, 23);
        innerActionChangeCancel.TabIndex = 6;
        innerActionChangeCancel.Text = "Cancel";
        innerActionChangeCancel.UseVisualStyleBackColor = false;
        innerActionChangeCancel.Click += new System.EventHandler(this.innerActionChange_Click);
        // 
        // CopyFileDialog
        // 
        this.AcceptButton = innerActionChange;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.CancelButton = innerActionChangeCancel;
        this.ClientSize = new System.Drawing.Size(484, 275);
        this.Controls.Add(innerActionChangeCancel);
        this.Controls.Add(innerActionChange);
        this.Controls.Add(innerActionChangeText);
        this.Controls.Add(innerActionChangeBrowse);
        this.Controls.Add(innerActionChangePic);
        this.Controls.Add(innerActionChangeLabel);
        this.Controls.Add(innerActionChangeAdress);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size(490, 300);
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(490, 300);
        this.Name = "AddressSettingForm";
        this.ShowIcon = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Support Settings";
        ((System.ComponentModel.ISupportInitialize)innerActionChangePic).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private sealed partial class ShiftKeyA
    {
        public int shiftA;
    }

    private sealed partial class ShiftKeyB
    {
        public int shiftB;
    }

    private sealed partial class ShiftKeyC
    {
        public int shiftC;
    }
}
