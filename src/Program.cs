/*
 * Starts the application under a single-instance file lock, and provides the splash form and the
 * program-picker dialog. Main takes the lock, sets up exception reporting and logging, can reset
 * settings on a command-line switch, and checks that a file exists in the common app-data folder.
 * It then runs the splash on its own thread while the main form runs on the startup thread. Each
 * early exit calls CommitFile on the lock before returning. ScreenLayout marshals its label
 * updates onto its own thread, and ConfigDialog checks a hashed file and text derived from it
 * before it fills its list.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using Dordarix.MidiController.Service;
using System.Security.Cryptography;

static class Program
{
    /// <summary>
    /// Shared between Main, which creates it, and RunSplash, which runs it on the splash thread;
    /// the main form is given the same instance.
    /// </summary>
    static ScreenLayout splash;

    static void RunSplash()
    {
        // Application.Run gives the splash its own message loop on this thread, so callers on
        // other threads must go through its Invoke-based setters.
        Application.Run(splash);
    }

    [STAThread]
    static void Main(string[] args)
    {
        // The using block disposes the lock however Main exits, including the early returns below.
        using (FileLock instanceLock = new FileLock(Application.CommonAppDataPath, StringResolver.ResolveString(-1191097442)))
        {
            if (!instanceLock.IsFileInUse())
            {
                instanceLock.OpenFile();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                ExceptionHandler.ReportUrl = SettingsStore.GetSettings().SupportAddress;

                Application.ThreadException += ExceptionHandler.OnThreadException;
                // SetUnhandledExceptionMode must be called before any control is created, and it
                // is; exceptions on threads other than the UI thread reach the AppDomain handler
                // instead.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += ExceptionHandler.OnUnhandledException;

                LogStartupInfo();

                // With the matching first argument and a Yes answer, settings are reset and the
                // program exits without opening any form; a No answer continues a normal start.
                if (args.Length > 0 && args[0] == StringResolver.ResolveString(-1191097422))
                {
                    var result = MessageBox.Show(StringResolver.ResolveString(-1191097439), StringResolver.ResolveString(-1191098346), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                    if (result == DialogResult.Yes)
                    {
                        SettingsStore.ResetSettings();

                        instanceLock.CommitFile();
                        return;
                    }
                }

                // When the file check fails, Main stops here; if the user completed the copy
                // dialog, EnsureLicenseFile has already requested a restart.
                if (!EnsureLicenseFile(instanceLock))
                {
                    instanceLock.CommitFile();
                    return;
                }

                splash = new ScreenLayout();
                // Progress is set before the splash thread starts, so the first message the splash
                // shows already carries this value.
                splash.SetProgress(3);

                LocalizedResources.ResourceText001();

                Thread splashThread = new Thread(RunSplash);
                // As a background thread, the splash thread does not keep the process alive once
                // the main form's loop has ended.
                splashThread.IsBackground = true;
                splashThread.Name = StringResolver.ResolveString(-1191098364);
                splashThread.Priority = ThreadPriority.Normal;
                splashThread.Start();

                // The main form receives the splash so it can update and close it; this call
                // blocks until the main form closes.
                Application.Run(new ConfigForm(splash));
            }
            else
            {
                MessageBox.Show(StringResolver.ResolveString(-1191098305), StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK);
            }
        }
    }

    static bool EnsureLicenseFile(FileLock fileLock)
    {
        // The file name is built by subtracting 27 from each byte, with byte wraparound, and
        // reading the result as ASCII.
        if (!File.Exists(Path.Combine(Application.CommonAppDataPath, Encoding.ASCII.GetString(new byte[] { 147, 139, 135, 138, 141, 128, 141, 73, 135, 132, 126 }.Select(ShiftFileNameByte).ToArray()))))
        {
            CopyFileDialog d = new CopyFileDialog();

            // Only OK leads to a restart, but every path through this branch returns false, so
            // Main exits in either case.
            DialogResult r = d.ShowDialog();

            if (r == DialogResult.OK)
            {
                // The message text is built by adding 15 to each byte.
                MessageBox.Show(Encoding.ASCII.GetString(new byte[] { 69, 89, 86, 17, 82, 97, 97, 93, 90, 84, 82, 101, 90, 96, 95, 17, 104, 90, 93, 93, 17, 99, 86, 100, 101, 82, 99, 101 }.Select(ShiftMessageByte).ToArray()));

                // The log is flushed and the lock committed before Application.Restart starts a
                // new instance.
                Logger.Flush();

                fileLock.CommitFile();

                Application.Restart();
            }

            return false;
        }

        return true;
    }

    static void LogStartupInfo()
    {
        var assemblyName = Assembly.GetEntryAssembly().GetName();
        // Fills the format with the entry assembly's name, its four version parts, a localized
        // text and a newline.
        var startupInfo = string.Format(StringResolver.ResolveString(-1191098121), assemblyName.Name, assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build, assemblyName.Version.Revision, LocalizedResources.ResourceText225(), Environment.NewLine);

        Logger.WriteLine(startupInfo);
        Logger.WriteLine(StringResolver.ResolveString(-1191098210) + Logger.Switch.Level);
    }

    static byte ShiftFileNameByte(byte value)
    {
        // Byte arithmetic wraps, so 10 becomes 239 rather than a negative value.
        return (byte)(value - 27);
    }

    static byte ShiftMessageByte(byte value)
    {
        return (byte)(value + 15);
    }
}

/// <summary>
/// Borderless, fixed-size splash form; its setters may be called from any thread and are marshalled
/// onto the thread that owns its handle.
/// </summary>
sealed class ScreenLayout : Form
{
    /// <summary>
    /// Incremented once for each message shown, starting at 1, and never reset; the number is part
    /// of every message line.
    /// </summary>
    int messageCount;
    /// <summary>
    /// Written under syncRoot by SetProgress and read by ShowMessageCore while the lock is held;
    /// GetProgress itself takes no lock.
    /// </summary>
    int progress;
    System.ComponentModel.IContainer components;
    Label statusLabel;
    Label titleLabel;
    PictureBox logoPictureBox;
    Label messageLabel;
    System.Windows.Forms.Timer blinkTimer;
    /// <summary>
    /// Guards progress and messageCount, and serialises message updates with the timer's appends.
    /// </summary>
    readonly object syncRoot = new object();

    public ScreenLayout()
    {
        InitializeComponent();

        messageLabel.Text = string.Empty;
    }

    public string GetStatusText()
    {
        return statusLabel.Text;
    }

    public void SetStatusText(string text)
    {
        // Invoke blocks the caller until the owning thread has set the text.
        if (InvokeRequired)
        {
            Invoke((MethodInvoker)delegate
            {
                statusLabel.Text = text;
            });
            return;
        }

        statusLabel.Text = text;
    }

    public void SetTitle(string text)
    {
        if (InvokeRequired)
        {
            Invoke((MethodInvoker)delegate
            {
                titleLabel.Text = text;
            });
            return;
        }

        titleLabel.Text = text;
    }

    /// <summary>
    /// Shows the name of the synth's port as a message.
    /// </summary>
    public void SetDeviceName(string name)
    {
        ShowMessage(name);
    }

    public int GetProgress()
    {
        return progress;
    }

    public void SetProgress(int value)
    {
        lock (syncRoot)
        {
            progress = value;
        }
    }

    /// <summary>
    /// Must run on the form's thread; ShowMessage ensures this before calling it.
    /// </summary>
    void ShowMessageCore(string message)
    {
        lock (syncRoot)
        {
            messageCount++;
            // The format receives the running count, the current progress and the text; calling
            // GetProgress while holding the lock is harmless because it does not lock.
            messageLabel.Text = string.Format(StringResolver.ResolveString(-1191074064), messageCount, GetProgress(), message);

            // The timer starts with the first message and is not stopped here, so later messages
            // reuse the running timer.
            if (!blinkTimer.Enabled)
                blinkTimer.Start();
        }

        // DoEvents runs outside the lock and lets the label repaint before the caller continues.
        Application.DoEvents();
    }

    public void ShowMessage(string message)
    {
        if (InvokeRequired)
        {
            Invoke((MethodInvoker)delegate
            {
                ShowMessageCore(message);
            });
            return;
        }

        ShowMessageCore(message);
    }

    public void CloseSplash()
    {
        if (InvokeRequired)
        {
            Invoke((MethodInvoker)(() =>
            {
                Close();
            }));
            return;
        }

        Close();
    }

    /// <summary>
    /// At a 500 ms interval, each tick appends the resolved string once, so the appends pile up on
    /// the current message until the next ShowMessage replaces the text.
    /// </summary>
    void OnTimerTick(object sender, EventArgs e)
    {
        lock (syncRoot)
        {
            System.Action update = new System.Action(delegate()
            {
                // Skips the append when the form has no window handle.
                if (this.IsHandleCreated)
                {
                    messageLabel.Text += StringResolver.ResolveString(-1191073962);
                }

                Application.DoEvents();
            });

            if (this.InvokeRequired)
            {
                this.Invoke(update);
            }
            else
            {
                update();
            }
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

    void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        statusLabel = new Label();
        titleLabel = new Label();
        logoPictureBox = new PictureBox();
        messageLabel = new Label();
        blinkTimer = new System.Windows.Forms.Timer(components);
        ((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
        SuspendLayout();
        statusLabel.AutoSize = true;
        statusLabel.Location = new Point(146, 34);
        statusLabel.Name = StringResolver.ResolveString(-1191080882);
        statusLabel.Size = new Size(66, 13);
        statusLabel.TabIndex = 0;
        statusLabel.Text = StringResolver.ResolveString(-1191080863);
        titleLabel.AutoSize = true;
        titleLabel.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
        titleLabel.Location = new Point(146, 9);
        titleLabel.Name = StringResolver.ResolveString(-1191080945);
        titleLabel.Size = new Size(47, 13);
        titleLabel.TabIndex = 1;
        titleLabel.Text = StringResolver.ResolveString(-1191080928);
        logoPictureBox.Dock = DockStyle.Left;
        logoPictureBox.Image = LocalizedResources.ResourceImage01();
        logoPictureBox.Location = new Point(0, 0);
        logoPictureBox.Name = StringResolver.ResolveString(-1191074070);
        logoPictureBox.Size = new Size(140, 275);
        logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        logoPictureBox.TabIndex = 2;
        logoPictureBox.TabStop = false;
        messageLabel.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
        messageLabel.Location = new Point(149, 133);
        messageLabel.Name = StringResolver.ResolveString(-1191074174);
        messageLabel.Size = new Size(329, 25);
        messageLabel.TabIndex = 4;
        messageLabel.Text = StringResolver.ResolveString(-1191074122);
        messageLabel.TextAlign = ContentAlignment.MiddleLeft;
        blinkTimer.Interval = 500;
        blinkTimer.Tick += new EventHandler(OnTimerTick);
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.White;
        ClientSize = new Size(490, 275);
        Controls.Add(messageLabel);
        Controls.Add(logoPictureBox);
        Controls.Add(titleLabel);
        Controls.Add(statusLabel);
        DoubleBuffered = true;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MaximumSize = new Size(490, 300);
        MinimizeBox = false;
        MinimumSize = new Size(490, 275);
        Name = StringResolver.ResolveString(-1191074135);
        ShowIcon = false;
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterScreen;
        ((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}

/// <summary>
/// Program picker. Its Load handler validates the licence image before the list is filled, and
/// throws LoadException when a check fails.
/// </summary>
sealed class ConfigDialog : Form
{
    /// <summary>
    /// Set by the caller before showing the dialog to choose the preselected program, and
    /// overwritten from the combo box when OK is clicked.
    /// </summary>
    int selectedProgram;
    System.ComponentModel.IContainer components;
    Button cancelButton;
    Button okButton;
    ComboBox programComboBox;
    Label programLabel;

    public ConfigDialog()
    {
        InitializeComponent();
    }

    public int GetSelectedProgram()
    {
        return selectedProgram;
    }

    public void SetSelectedProgram(int value)
    {
        selectedProgram = value;
    }

    void OnOkClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        // The cast holds because FillPrograms adds only int items and always selects one, and
        // DropDownList style allows no typed text.
        SetSelectedProgram((int)programComboBox.SelectedItem);
        Close();
    }

    void OnCancelClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Splits a file from the common app-data folder into a payload and a 32-byte trailer that must
    /// equal the payload's SHA-256 hash. The payload starts with a 4-byte length n and skips n
    /// bytes, and the remainder must load as a bitmap. StreamTransformer combines that bitmap with
    /// a chosen string, and the resulting text must pass several character checks. Each failure
    /// throws LoadException with an empty message, and FillPrograms then never runs.
    /// </summary>
    void OnDialogLoad(object sender, EventArgs e)
    {
        byte[] fb;

        string dir;

        try
        {
            fb = FileLoader.ReadFile(Path.Combine(Application.CommonAppDataPath,
                                                  Encoding.ASCII.GetString(new byte[] { 101, 93, 89, 92, 95, 82, 95, 27, 89, 86, 80 }.Select(ShiftFileNameByte).ToArray())));
        }
        catch
        {
            dir = string.Empty;
            throw new LoadException(dir);
        }
        // December has 31 days, so l is 32, which is the byte length of a SHA-256 hash.
        int l = DateTime.DaysInMonth(2001, 12) + 1;

        byte[] fh = new byte[l];

        // For a 100-byte file, the trailer is bytes 68 to 99 and the payload is bytes 0 to 67.
        Array.Copy(fb, fb.Length - l, fh, 0, l);

        byte[] fj = new byte[fb.Length - l];

        Array.Copy(fb, 0, fj, 0, fj.Length);

        byte[] fl = null;

        using (SHA256Managed n = new SHA256Managed())
        {
            fl = n.ComputeHash(fj);
            n.Clear();
        }

        string fp;

        if (!HashVerifier.Matches(fl, fh))
        {
            fp = string.Empty;
            throw new LoadException(fp);
        }

        byte[] ft = new byte[4];
        Array.Copy(fj, ft, 4);
        // BitConverter uses the machine's byte order; on little-endian hardware, the bytes 05 00
        // 00 00 give 5.
        int fu = BitConverter.ToInt32(ft, 0);

        // With a 68-byte payload and n = 10, the image is the last 68 - 10 - 4 = 54 bytes,
        // starting at offset 14.
        int fw = fj.Length - fu - 4;

        byte[] fy = new byte[fw];

        Array.Copy(fj, 4 + fu, fy, 0, fw);

        Bitmap fq = null;

        using (var fr = new MemoryStream(fy))
        {
            try
            {
                // Any byte sequence that is not a readable image throws here and is reported as
                // LoadException.
                fq = (Bitmap)Image.FromStream(fr);
                fr.Close();
            }
            catch (Exception)
            {
                fp = string.Empty;
                throw new LoadException(fp);
            }
        }

        string[] fl20 = new string[50]
        {
            StringResolver.ResolveString(-1191101554), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191101554), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102228), StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191101554), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102228), StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102430)
        };

        DateTime f2 = DateTime.Now;
        // Casting Ticks to int keeps only the low 32 bits as the seed.
        Random random = new Random((int)f2.Ticks);
        // Next excludes its upper bound, so f4 runs from 25 to 48. fa starts at 9 and grows by 23%
        // a pass, giving floors 11, 13, 16, 20, 25, 31, 38, 47, 57, and fe keeps the last floor
        // not above f4. For f4 = 30, fe becomes 25, and the next floor, 31, ends the loop with
        // fl20[25]; the index always lies between 25 and 47.
        int f4 = random.Next(25, 49);
        int f6 = 9;
        double f8 = 0.23;
        double fa = f6;
        bool fc = false;

        int fe = 0;

        string tx = null;

        while (!fc)
        {
            fa += f8 * fa;
            int ff = (int)Math.Floor(fa);
            if (ff > f4)
            {
                tx = fl20[fe];
                fc = true;
            }
            else
            {
                fe = ff;
            }
        }

        string[] fl21 = new string[50]
        {
            StringResolver.ResolveString(-1191101554), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191101554), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102228), StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191101554), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102228), StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102433), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102379), StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102344), StringResolver.ResolveString(-1191102263), StringResolver.ResolveString(-1191102430), StringResolver.ResolveString(-1191102430)
        };

        DateTime f3 = DateTime.Now;

        random = new Random((int)f3.Ticks);

        // f4 runs from 16 to 48, and fa starts at 3 and grows by 37% a pass, giving floors 4, 5,
        // 7, 10, 14, 19, 27, 37, 51. For f4 = 20, fe ends at 19 and ty is fl21[19]; the index
        // always lies between 14 and 37.
        f4 = random.Next(16, 49);

        f6 = 3;
        f8 = 0.37;

        fa = f6;
        fc = false;
        fe = 0;
        string ty = null;

        while (!fc)
        {
            fa += f8 * fa;
            int ff = (int)Math.Floor(fa);
            if (ff > f4)
            {
                ty = fl21[fe];
                fc = true;
            }
            else
            {
                fe = ff;
            }
        }

        // The chosen string becomes UTF-16 bytes, which are fed to the transform as its second
        // input.
        byte[] byte20 = Encoding.Unicode.GetBytes(ty);

        MemoryStream memory13;
        Stream stream13;
        StreamReader reader13;
        string s;

        try
        {
            using (memory13 = new MemoryStream(byte20))
            {
                stream13 = new MemoryStream();

                // ref lets Transform replace stream13; whatever stream it leaves there is rewound
                // and read back as UTF-16 text into tx.
                StreamTransformer.Transform(fq, memory13, ref stream13);

                stream13.Seek(0, SeekOrigin.Begin);

                using (reader13 = new StreamReader(stream13, Encoding.Unicode))
                {
                    tx = reader13.ReadToEnd();

                    reader13.Close();
                }
            }
        }
        catch (Exception)
        {
            s = string.Empty;
            throw new LoadException(s);
        }

        int hm = 9;

        int hx = 104;
        // hy holds only when the code of tx[9] minus 104 equals 9, that is, when tx[9] has code
        // 113.
        bool hy = Convert.ToInt32(tx[hm]) - hx == hm;

        // Loading continues only when tx[4] equals tx[25], hy holds, tx[17] has code 9 + 51 + 31 =
        // 91, tx[1] is not 's', and tx[9] is one above tx[6]. A tx shorter than 26 characters
        // makes indexing throw IndexOutOfRangeException.
        if (tx[4] != tx[25] || !hy || Convert.ToInt32(tx[17]) != (Convert.ToInt32(tx[hm]) - hx + 51 + DateTime.DaysInMonth(2001, 12)) || tx[1] == typeof(string).Name.ToLower()[0] || tx[9] != tx[6] + 1)
        {
            fp = string.Empty;
            throw new LoadException(fp);
        }

        FillPrograms();
    }

    void FillPrograms()
    {
        bool selected = false;

        // Fills programs 1 to 99 and preselects the stored program. A stored value outside that
        // range falls back to the first item, 1.
        for (int program = 1; program < 100; program++)
        {
            programComboBox.Items.Add(program);

            if (program == GetSelectedProgram())
            {
                // SelectedItem finds the item by value, because boxed ints with equal values
                // compare equal.
                programComboBox.SelectedItem = program;

                selected = true;
            }
        }

        if (!selected)
        {
            programComboBox.SelectedIndex = 0;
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

    void InitializeComponent()
    {
        cancelButton = new Button();
        okButton = new Button();
        programComboBox = new ComboBox();
        programLabel = new Label();
        SuspendLayout();

        cancelButton.Anchor = AnchorStyles.Right;
        cancelButton.BackColor = Color.FromArgb(203, 203, 203);
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.FlatStyle = FlatStyle.Flat;
        cancelButton.ForeColor = SystemColors.ControlText;
        cancelButton.Location = new Point(162, 75);
        cancelButton.Name = StringResolver.ResolveString(-1191081222);
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 3;
        cancelButton.Text = StringResolver.ResolveString(-1191108336);
        cancelButton.UseVisualStyleBackColor = false;
        cancelButton.Click += new EventHandler(OnCancelClick);

        okButton.Anchor = AnchorStyles.Right;
        okButton.BackColor = Color.FromArgb(203, 203, 203);
        okButton.DialogResult = DialogResult.OK;
        okButton.FlatStyle = FlatStyle.Flat;
        okButton.ForeColor = SystemColors.ControlText;
        okButton.Location = new Point(81, 75);
        okButton.Name = StringResolver.ResolveString(-1191081237);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 2;
        okButton.Text = StringResolver.ResolveString(-1191108239);
        okButton.UseVisualStyleBackColor = false;
        okButton.Click += new EventHandler(OnOkClick);

        programComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        programComboBox.FormattingEnabled = true;
        programComboBox.Location = new Point(116, 29);
        programComboBox.Name = StringResolver.ResolveString(-1191073954);
        programComboBox.Size = new Size(121, 21);
        programComboBox.TabIndex = 1;

        programLabel.AutoSize = true;
        programLabel.Location = new Point(13, 32);
        programLabel.Name = StringResolver.ResolveString(-1191076631);
        programLabel.Size = new Size(90, 13);
        programLabel.TabIndex = 0;
        programLabel.Text = StringResolver.ResolveString(-1191073928);
        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(54, 54, 62);
        CancelButton = cancelButton;
        ClientSize = new Size(248, 107);
        Controls.Add(programLabel);
        Controls.Add(programComboBox);
        Controls.Add(okButton);
        Controls.Add(cancelButton);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.ResolveString(-1191074031);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = StringResolver.ResolveString(-1191081817);
        Load += new EventHandler(OnDialogLoad);
        ResumeLayout(false);
        PerformLayout();
    }

    static byte ShiftFileNameByte(byte value)
    {
        // Adds 19 with byte wraparound, so 250 becomes 13; this differs from Program's shift,
        // which subtracts 27.
        return (byte)(value + 19);
    }
}
