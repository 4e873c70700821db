using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class PlaceholderPanel : UserControl, ISettingsPanel {
    private bool mIsInitialized;
    private IContainer components;

    public PlaceholderPanel() {
        //
        // The InitializeComponent() call is required for Windows Forms designer support.
        //
        InitializeComponent();
    }

    public void Initialize() { }

    public void SaveSettings() { }

    public bool IsInitialized {
        get { return mIsInitialized; }
        private set { mIsInitialized = value; }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(54, 54, 62);
        MinimumSize = new Size(750, 350);
        Name = StringResolver.ResolveString(-1191073430);
        Size = new Size(750, 350);
        ResumeLayout(false);
    }
}
