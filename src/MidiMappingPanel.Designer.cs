using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Dordarix.MidiController.Service;

public sealed class MidiMappingPanel : UserControl, ISettingsPanel {
    private string mSynthOutputName;
    private string mSynthInputName;
    private string mAutomationInputName;
    private bool mLegacyMode;
    private bool mIsInitialized;
    private IContainer components;
    private RadioButton radioLegacyMode;
    private RadioButton radioStandardMode;
    private Label labelMode;
    private NumericUpDown numericProgramNumber;
    private ToolTip toolTip;
    private Label labelProgramNumber;
    private Label labelChannel;
    private SubItemListView listViewEntries;
    private ColumnHeader columnName;
    private ColumnHeader columnValue;
    private ContextMenuStrip contextMenuEntries;
    private ToolStripMenuItem menuItemExport;
    private NumericUpDown numericChannel;
    private Label labelDelay;
    private GroupBox groupOptions;
    private NumericUpDown numericDelay;
    private Label labelSynthInput;
    private Label labelSynthOutput;
    private Label labelAutomationInput;
    private ComboBox comboNoteEditor;
    private ComboBox comboAutomationInput;
    private GroupBox groupDevices;
    private ComboBox comboSynthInput;
    private ComboBox comboSynthOutput;
    private GroupBox groupEntries;
    private ColorDialog colorDialog;
    private CheckBox checkSmartAllNotesOff;
    private bool mSmartAllNotesOff;
    private Color mColor;
    private int mDelay = 30;
    private int mChannel = 1;
    private int mProgramNumber = 99;
    private readonly OrderedDictionary mEntries = new OrderedDictionary();

    public MidiMappingPanel() {
        //
        // The InitializeComponent() call is required for Windows Forms designer support.
        //
        InitializeComponent();
    }

    private static readonly string ExportHeader = StringResolver.ResolveString(-1191079363);

    private static readonly string ExportFooter = StringResolver.ResolveString(-1191079655);

    public string GetSynthOutputName() {
        return mSynthOutputName;
    }

    public void SetSynthOutputName(string value) {
        mSynthOutputName = value;
    }

    public string GetSynthInputName() {
        return mSynthInputName;
    }

    public void SetSynthInputName(string value) {
        mSynthInputName = value;
    }

    public string GetAutomationInputName() {
        return mAutomationInputName;
    }

    public void SetAutomationInputName(string value) {
        mAutomationInputName = value;
    }

    public bool GetSmartAllNotesOff() {
        return mSmartAllNotesOff;
    }

    public void SetSmartAllNotesOff(bool value) {
        mSmartAllNotesOff = value;
    }

    public int GetDelay() {
        return mDelay;
    }

    public void SetDelay(int value) {
        mDelay = value;
    }

    public int GetChannel() {
        return mChannel;
    }

    public void SetChannel(int value) {
        mChannel = value;
    }

    public int GetProgramNumber() {
        return mProgramNumber;
    }

    public void SetProgramNumber(int value) {
        mProgramNumber = value;
    }

    public bool GetLegacyMode() {
        return mLegacyMode;
    }

    public void SetLegacyMode(bool value) {
        mLegacyMode = value;
    }

    public Color GetColor() {
        return mColor;
    }

    public void SetColor(Color value) {
        mColor = value;
    }

    public OrderedDictionary GetEntries() {
        return mEntries;
    }

    public bool IsInitialized {
        get { return mIsInitialized; }
        private set { mIsInitialized = value; }
    }

    private void OnNoteSelected(object sender, EventArgs e) {
        if (listViewEntries.SelectedItems.Count != 0) {
            ListViewItem item = listViewEntries.SelectedItems[0];
            item.Tag = comboNoteEditor.SelectedIndex;
        }
        listViewEntries.EndEdit(true);
    }

    private static string FormatNote(int note) {
        string text = null;
        if (note < 128) {
            text = string.Format(StringResolver.ResolveString(-1191079620), note.ToString(), NoteNames.MessageNames[note]);
        } else {
            text = string.Format(StringResolver.ResolveString(-1191079636), NoteNames.MessageNames[note]);
        }
        return text;
    }

    private void OnStandardModeClick(object sender, EventArgs e) {
        numericDelay.Value = new decimal(30);
    }

    private void OnLegacyModeChanged(object sender, EventArgs e) {
        numericDelay.Value = new decimal(100);
    }

    private void OnEntrySubItemClick(object sender, ListMouseEventArgs e) {
        if (e.GetSubItem() == 0) {
            return;
        }
        if (listViewEntries.SelectedItems.Count != 0) {
            comboNoteEditor.SelectedIndex = (int)listViewEntries.SelectedItems[0].Tag;
        } else {
            comboNoteEditor.SelectedIndex = 1;
        }
        listViewEntries.BeginEdit(comboNoteEditor, e.GetItem(), e.GetSubItem());
    }

    private void LogController(ControllerMessage message, int index) {
        StringBuilder s = new StringBuilder();
        s.AppendLine(StringResolver.ResolveString(-1191079466) + index);
        ushort code = Convert.ToUInt16(message.Code);
        s.AppendLine(StringResolver.ResolveString(-1191079475) + message.Name);
        s.AppendFormat(StringResolver.ResolveString(-1191079430), (code & 0xFF00) >> 8, code & 0xFF);
        s.AppendLine(StringResolver.ResolveString(-1191079525) + message.Channel.ToString());
        s.AppendLine(StringResolver.ResolveString(-1191079543) + message.Number.ToString());
        s.AppendLine(StringResolver.ResolveString(-1191079497) + message.Mode.ToString());
        Logger.WriteLine(this, TraceLevel.Verbose, s.ToString());
    }

    private void LogMapping(MappingEntry mapping, int index) {
        StringBuilder s = new StringBuilder();
        s.AppendLine(StringResolver.ResolveString(-1191079511) + index);
        ushort code = Convert.ToUInt16(mapping.Code);
        s.AppendLine(StringResolver.ResolveString(-1191079475) + mapping.Name);
        s.AppendFormat(StringResolver.ResolveString(-1191079430), (code & 0xFF00) >> 8, code & 0xFF);
        s.AppendLine(StringResolver.ResolveString(-1191079525) + mapping.Channel.ToString());
        s.AppendLine(StringResolver.ResolveString(-1191079543) + mapping.Number.ToString());
        s.AppendLine(StringResolver.ResolveString(-1191079497) + mapping.Mode.ToString());
        Logger.WriteLine(this, TraceLevel.Verbose, s.ToString());
    }

    public void Initialize() {
        int synthOutputIndex = -1;
        int automationInputIndex = -1;
        int synthInputIndex = -1;
        int controllerCount = ControllerCatalog.GetCount();
        Logger.WriteLine(this, TraceLevel.Verbose, StringResolver.ResolveString(-1191072161) + controllerCount.ToString());
        comboSynthInput.Items.Add(StringResolver.ResolveString(-1191104597));
        comboAutomationInput.Items.Add(StringResolver.ResolveString(-1191104597));
        for (int controllerIndex = 0; controllerIndex < controllerCount; controllerIndex++) {
            ControllerMessage message = ControllerCatalog.GetMessage(controllerIndex);
            LogController(message, controllerIndex);
            string controllerName = message.Name;
            comboSynthInput.Items.Add(controllerName);
            comboAutomationInput.Items.Add(controllerName);
            if (controllerName.CompareTo(mSynthInputName) == 0) {
                synthInputIndex = controllerIndex;
            }
            if (controllerName.CompareTo(mAutomationInputName) == 0) {
                automationInputIndex = controllerIndex;
            }
        }
        comboSynthInput.SelectedIndex = synthInputIndex + 1;
        comboAutomationInput.SelectedIndex = automationInputIndex + 1;

        int mappingCount = MappingCatalog.GetCount();
        Logger.WriteLine(this, TraceLevel.Verbose, StringResolver.ResolveString(-1191072154) + mappingCount.ToString());
        for (int mappingIndex = 0; mappingIndex < mappingCount; mappingIndex++) {
            MappingEntry mapping = MappingCatalog.GetEntry(mappingIndex);
            LogMapping(mapping, mappingIndex);
            string mappingName = mapping.Name;
            comboSynthOutput.Items.Add(mappingName);
            if (mappingName.CompareTo(mSynthOutputName) == 0) {
                synthOutputIndex = mappingIndex;
            }
        }
        comboSynthOutput.SelectedIndex = synthOutputIndex;

        ResourceManager resources = LocalizedResources.GetResourceManager();
        foreach (DictionaryEntry entry in GetEntries()) {
            string text = resources.GetString((string)entry.Key);
            if (string.IsNullOrEmpty(text)) {
                text = (string)entry.Key;
            }
            ListViewItem item = listViewEntries.Items.Add(text);
            item.Name = (string)entry.Key;
            item.Tag = entry.Value;
            item.SubItems.Add(FormatNote((int)entry.Value));
        }
        for (int note = 0; note < NoteNames.MessageNames.Length; note++) {
            comboNoteEditor.Items.Add(FormatNote(note));
        }
        comboNoteEditor.SelectedIndexChanged += new EventHandler(OnNoteSelected);

        numericProgramNumber.Value = GetProgramNumber();
        numericChannel.Value = GetChannel();
        if (GetLegacyMode()) {
            radioLegacyMode.Checked = true;
            radioStandardMode.Checked = false;
        } else {
            radioLegacyMode.Checked = false;
            radioStandardMode.Checked = true;
        }
        // After the mode, whose handler puts its own delay in the box.
        numericDelay.Value = GetDelay();
        listViewEntries.Columns[1].Width = listViewEntries.Width - listViewEntries.Columns[0].Width - SystemInformation.VerticalScrollBarWidth;
        checkSmartAllNotesOff.Checked = GetSmartAllNotesOff();
        IsInitialized = true;
    }

    public void SaveSettings() {
        if (ControllerCatalog.GetCount() > 0) {
            SetSynthInputName(comboSynthInput.Text);
            SetAutomationInputName(comboAutomationInput.Text);
        }
        if (MappingCatalog.GetCount() > 0) {
            SetSynthOutputName(comboSynthOutput.Text);
        }
        foreach (ListViewItem item in listViewEntries.Items) {
            GetEntries()[item.Name] = (int)item.Tag;
        }
        SetDelay((int)numericDelay.Value);
        SetChannel((int)numericChannel.Value);
        SetProgramNumber((int)numericProgramNumber.Value);
        SetLegacyMode(radioLegacyMode.Checked);
        SetSmartAllNotesOff(checkSmartAllNotesOff.Checked);
    }

    private void OnExportClick(object sender, EventArgs e) {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.Filter = StringResolver.ResolveString(-1191072208);
        dialog.RestoreDirectory = true;
        if (dialog.ShowDialog() != DialogResult.OK) {
            return;
        }
        try {
            using (StreamWriter writer = new StreamWriter(dialog.FileName, false)) {
                writer.WriteLine(ExportHeader);
                foreach (DictionaryEntry entry in GetEntries()) {
                    string lineFormat = StringResolver.ResolveString(-1191072047);
                    string label = LocalizedResources.GetResourceManager().GetString((string)entry.Key);
                    if (string.IsNullOrEmpty(label)) {
                        label = (string)entry.Key;
                    }
                    writer.WriteLine(string.Format(lineFormat, label, FormatNote((int)entry.Value)));
                }
                writer.WriteLine(ExportFooter);
                writer.Close();
                try {
                    Process.Start(dialog.FileName);
                } catch (Exception openException) {
                    Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(openException));
                }
            }
        } catch (Exception exception) {
            Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(exception));
            MessageBox.Show(StringResolver.ResolveString(-1191071923) + exception.Message, StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        components = new Container();
        radioLegacyMode = new RadioButton();
        radioStandardMode = new RadioButton();
        labelMode = new Label();
        numericProgramNumber = new NumericUpDown();
        labelProgramNumber = new Label();
        labelChannel = new Label();
        listViewEntries = new SubItemListView();
        columnName = new ColumnHeader();
        columnValue = new ColumnHeader();
        contextMenuEntries = new ContextMenuStrip(components);
        menuItemExport = new ToolStripMenuItem();
        numericChannel = new NumericUpDown();
        labelDelay = new Label();
        toolTip = new ToolTip(components);
        numericDelay = new NumericUpDown();
        comboAutomationInput = new ComboBox();
        comboSynthInput = new ComboBox();
        comboSynthOutput = new ComboBox();
        checkSmartAllNotesOff = new CheckBox();
        groupOptions = new GroupBox();
        labelSynthInput = new Label();
        labelSynthOutput = new Label();
        labelAutomationInput = new Label();
        comboNoteEditor = new ComboBox();
        groupDevices = new GroupBox();
        groupEntries = new GroupBox();
        colorDialog = new ColorDialog();
        ((ISupportInitialize)numericProgramNumber).BeginInit();
        contextMenuEntries.SuspendLayout();
        ((ISupportInitialize)numericChannel).BeginInit();
        ((ISupportInitialize)numericDelay).BeginInit();
        groupOptions.SuspendLayout();
        groupDevices.SuspendLayout();
        groupEntries.SuspendLayout();
        SuspendLayout();
        //
        // radioLegacyMode
        //
        radioLegacyMode.AutoSize = true;
        radioLegacyMode.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        radioLegacyMode.ImeMode = ImeMode.NoControl;
        radioLegacyMode.Location = new Point(206, 111);
        radioLegacyMode.Name = StringResolver.ResolveString(-1191071977);
        radioLegacyMode.Size = new Size(68, 17);
        radioLegacyMode.TabIndex = 8;
        radioLegacyMode.TabStop = true;
        radioLegacyMode.Text = StringResolver.ResolveString(-1191071994);
        radioLegacyMode.UseVisualStyleBackColor = true;
        radioLegacyMode.CheckedChanged += new EventHandler(OnLegacyModeChanged);
        //
        // radioStandardMode
        //
        radioStandardMode.AutoSize = true;
        radioStandardMode.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        radioStandardMode.ImeMode = ImeMode.NoControl;
        radioStandardMode.Location = new Point(128, 111);
        radioStandardMode.Name = StringResolver.ResolveString(-1191071946);
        radioStandardMode.Size = new Size(65, 17);
        radioStandardMode.TabIndex = 7;
        radioStandardMode.TabStop = true;
        radioStandardMode.Text = StringResolver.ResolveString(-1191071962);
        radioStandardMode.UseVisualStyleBackColor = true;
        radioStandardMode.Click += new EventHandler(OnStandardModeClick);
        //
        // labelMode
        //
        labelMode.AutoSize = true;
        labelMode.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelMode.ForeColor = Color.White;
        labelMode.ImeMode = ImeMode.NoControl;
        labelMode.Location = new Point(15, 113);
        labelMode.Name = StringResolver.ResolveString(-1191071788);
        labelMode.Size = new Size(84, 13);
        labelMode.TabIndex = 6;
        labelMode.Text = StringResolver.ResolveString(-1191071802);
        //
        // numericProgramNumber
        //
        numericProgramNumber.Location = new Point(142, 82);
        numericProgramNumber.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
        numericProgramNumber.Name = StringResolver.ResolveString(-1191071745);
        numericProgramNumber.Size = new Size(51, 20);
        numericProgramNumber.TabIndex = 3;
        toolTip.SetToolTip(numericProgramNumber, StringResolver.ResolveString(-1191071849));
        numericProgramNumber.Value = new decimal(new int[] { 99, 0, 0, 0 });
        //
        // labelProgramNumber
        //
        labelProgramNumber.AutoSize = true;
        labelProgramNumber.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelProgramNumber.ForeColor = Color.White;
        labelProgramNumber.ImeMode = ImeMode.NoControl;
        labelProgramNumber.Location = new Point(15, 86);
        labelProgramNumber.Name = StringResolver.ResolveString(-1191071839);
        labelProgramNumber.Size = new Size(109, 13);
        labelProgramNumber.TabIndex = 2;
        labelProgramNumber.Text = StringResolver.ResolveString(-1191072682);
        //
        // labelChannel
        //
        labelChannel.AutoSize = true;
        labelChannel.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelChannel.ForeColor = Color.White;
        labelChannel.ImeMode = ImeMode.NoControl;
        labelChannel.Location = new Point(15, 28);
        labelChannel.Name = StringResolver.ResolveString(-1191072653);
        labelChannel.Size = new Size(106, 13);
        labelChannel.TabIndex = 0;
        labelChannel.Text = StringResolver.ResolveString(-1191072665);
        //
        // listViewEntries
        //
        listViewEntries.AllowColumnReorder = true;
        listViewEntries.AutoArrange = false;
        listViewEntries.Columns.AddRange(new ColumnHeader[] { columnName, columnValue });
        listViewEntries.ContextMenuStrip = contextMenuEntries;
        listViewEntries.AllowEditing(false);
        listViewEntries.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        listViewEntries.FullRowSelect = true;
        listViewEntries.GridLines = true;
        listViewEntries.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        listViewEntries.LabelWrap = false;
        listViewEntries.Location = new Point(9, 19);
        listViewEntries.MultiSelect = false;
        listViewEntries.Name = StringResolver.ResolveString(-1191072767);
        listViewEntries.ShowGroups = false;
        listViewEntries.Size = new Size(724, 165);
        listViewEntries.TabIndex = 0;
        listViewEntries.UseCompatibleStateImageBehavior = false;
        listViewEntries.View = View.Details;
        listViewEntries.AddSubItemClick(new ItemEventHandler(OnEntrySubItemClick));
        //
        // columnName
        //
        columnName.Text = StringResolver.ResolveString(-1191072718);
        columnName.Width = 217;
        //
        // columnValue
        //
        columnValue.Text = StringResolver.ResolveString(-1191072734);
        columnValue.Width = 505;
        //
        // contextMenuEntries
        //
        contextMenuEntries.Items.AddRange(new ToolStripItem[] { menuItemExport });
        contextMenuEntries.Name = StringResolver.ResolveString(-1191072546);
        contextMenuEntries.Size = new Size(190, 26);
        //
        // menuItemExport
        //
        menuItemExport.Name = StringResolver.ResolveString(-1191072543);
        menuItemExport.Size = new Size(189, 22);
        menuItemExport.Text = StringResolver.ResolveString(-1191072631);
        menuItemExport.Click += new EventHandler(OnExportClick);
        //
        // numericChannel
        //
        numericChannel.Location = new Point(142, 24);
        numericChannel.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
        numericChannel.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        numericChannel.Name = StringResolver.ResolveString(-1191072604);
        numericChannel.Size = new Size(51, 20);
        numericChannel.TabIndex = 1;
        toolTip.SetToolTip(numericChannel, StringResolver.ResolveString(-1191072424));
        numericChannel.Value = new decimal(new int[] { 1, 0, 0, 0 });
        //
        // labelDelay
        //
        labelDelay.AutoSize = true;
        labelDelay.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelDelay.ForeColor = Color.White;
        labelDelay.ImeMode = ImeMode.NoControl;
        labelDelay.Location = new Point(15, 57);
        labelDelay.Name = StringResolver.ResolveString(-1191076645);
        labelDelay.Size = new Size(86, 13);
        labelDelay.TabIndex = 4;
        labelDelay.Text = StringResolver.ResolveString(-1191072494);
        //
        // toolTip
        //
        toolTip.AutoPopDelay = 10000;
        toolTip.InitialDelay = 500;
        toolTip.ReshowDelay = 100;
        //
        // numericDelay
        //
        numericDelay.Location = new Point(142, 53);
        numericDelay.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
        numericDelay.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
        numericDelay.Name = StringResolver.ResolveString(-1191072501);
        numericDelay.Size = new Size(51, 20);
        numericDelay.TabIndex = 5;
        toolTip.SetToolTip(numericDelay, StringResolver.ResolveString(-1191072452));
        numericDelay.Value = new decimal(new int[] { 30, 0, 0, 0 });
        //
        // comboAutomationInput
        //
        comboAutomationInput.AccessibleDescription = StringResolver.ResolveString(-1191073189);
        comboAutomationInput.AccessibleName = StringResolver.ResolveString(-1191073189);
        comboAutomationInput.AccessibleRole = AccessibleRole.DropList;
        comboAutomationInput.DropDownStyle = ComboBoxStyle.DropDownList;
        comboAutomationInput.FormattingEnabled = true;
        comboAutomationInput.Location = new Point(163, 82);
        comboAutomationInput.Name = StringResolver.ResolveString(-1191073163);
        comboAutomationInput.Size = new Size(204, 21);
        comboAutomationInput.TabIndex = 5;
        toolTip.SetToolTip(comboAutomationInput, StringResolver.ResolveString(-1191073169));
        //
        // comboSynthInput
        //
        comboSynthInput.AccessibleDescription = StringResolver.ResolveString(-1191073057);
        comboSynthInput.AccessibleName = StringResolver.ResolveString(-1191073057);
        comboSynthInput.AccessibleRole = AccessibleRole.DropList;
        comboSynthInput.DropDownStyle = ComboBoxStyle.DropDownList;
        comboSynthInput.FormattingEnabled = true;
        comboSynthInput.Location = new Point(163, 24);
        comboSynthInput.Name = StringResolver.ResolveString(-1191073034);
        comboSynthInput.Size = new Size(204, 21);
        comboSynthInput.TabIndex = 1;
        toolTip.SetToolTip(comboSynthInput, StringResolver.ResolveString(-1191073129));
        //
        // comboSynthOutput
        //
        comboSynthOutput.AccessibleDescription = StringResolver.ResolveString(-1191072949);
        comboSynthOutput.AccessibleName = StringResolver.ResolveString(-1191100819);
        comboSynthOutput.AccessibleRole = AccessibleRole.DropList;
        comboSynthOutput.BackColor = SystemColors.Window;
        comboSynthOutput.DropDownStyle = ComboBoxStyle.DropDownList;
        comboSynthOutput.FormattingEnabled = true;
        comboSynthOutput.Location = new Point(163, 54);
        comboSynthOutput.Name = StringResolver.ResolveString(-1191072924);
        comboSynthOutput.Size = new Size(204, 21);
        comboSynthOutput.TabIndex = 3;
        toolTip.SetToolTip(comboSynthOutput, StringResolver.ResolveString(-1191073023));
        //
        // checkSmartAllNotesOff
        //
        checkSmartAllNotesOff.AutoSize = true;
        checkSmartAllNotesOff.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        checkSmartAllNotesOff.Location = new Point(211, 26);
        checkSmartAllNotesOff.Name = StringResolver.ResolveString(-1191072817);
        checkSmartAllNotesOff.Size = new Size(120, 17);
        checkSmartAllNotesOff.TabIndex = 9;
        checkSmartAllNotesOff.Text = StringResolver.ResolveString(-1191072791);
        toolTip.SetToolTip(checkSmartAllNotesOff, StringResolver.ResolveString(-1191072891));
        checkSmartAllNotesOff.UseVisualStyleBackColor = true;
        //
        // groupOptions
        //
        groupOptions.Controls.Add(checkSmartAllNotesOff);
        groupOptions.Controls.Add(radioLegacyMode);
        groupOptions.Controls.Add(radioStandardMode);
        groupOptions.Controls.Add(labelMode);
        groupOptions.Controls.Add(numericProgramNumber);
        groupOptions.Controls.Add(labelProgramNumber);
        groupOptions.Controls.Add(labelChannel);
        groupOptions.Controls.Add(numericChannel);
        groupOptions.Controls.Add(labelDelay);
        groupOptions.Controls.Add(numericDelay);
        groupOptions.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f, FontStyle.Bold);
        groupOptions.ForeColor = Color.White;
        groupOptions.Location = new Point(393, 3);
        groupOptions.Name = StringResolver.ResolveString(-1191073670);
        groupOptions.Size = new Size(348, 140);
        groupOptions.TabIndex = 7;
        groupOptions.TabStop = false;
        groupOptions.Tag = string.Empty;
        groupOptions.Text = StringResolver.ResolveString(-1191073686);
        //
        // labelSynthInput
        //
        labelSynthInput.AutoSize = true;
        labelSynthInput.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelSynthInput.ImeMode = ImeMode.NoControl;
        labelSynthInput.Location = new Point(11, 28);
        labelSynthInput.Name = StringResolver.ResolveString(-1191073787);
        labelSynthInput.Size = new Size(129, 13);
        labelSynthInput.TabIndex = 0;
        labelSynthInput.Text = StringResolver.ResolveString(-1191073744);
        //
        // labelSynthOutput
        //
        labelSynthOutput.AutoSize = true;
        labelSynthOutput.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelSynthOutput.ImeMode = ImeMode.NoControl;
        labelSynthOutput.Location = new Point(11, 58);
        labelSynthOutput.Name = StringResolver.ResolveString(-1191076193);
        labelSynthOutput.Size = new Size(127, 13);
        labelSynthOutput.TabIndex = 2;
        labelSynthOutput.Text = StringResolver.ResolveString(-1191073584);
        //
        // labelAutomationInput
        //
        labelAutomationInput.AutoSize = true;
        labelAutomationInput.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f);
        labelAutomationInput.ImeMode = ImeMode.NoControl;
        labelAutomationInput.Location = new Point(11, 86);
        labelAutomationInput.Name = StringResolver.ResolveString(-1191073549);
        labelAutomationInput.Size = new Size(130, 13);
        labelAutomationInput.TabIndex = 4;
        labelAutomationInput.Text = StringResolver.ResolveString(-1191073538);
        //
        // comboNoteEditor
        //
        comboNoteEditor.DropDownStyle = ComboBoxStyle.DropDownList;
        comboNoteEditor.Location = new Point(502, 6);
        comboNoteEditor.Name = StringResolver.ResolveString(-1191073664);
        comboNoteEditor.Size = new Size(121, 21);
        comboNoteEditor.TabIndex = 1;
        comboNoteEditor.Visible = false;
        //
        // groupDevices
        //
        groupDevices.BackColor = Color.FromArgb(54, 54, 62);
        groupDevices.Controls.Add(labelSynthInput);
        groupDevices.Controls.Add(labelAutomationInput);
        groupDevices.Controls.Add(labelSynthOutput);
        groupDevices.Controls.Add(comboAutomationInput);
        groupDevices.Controls.Add(comboSynthInput);
        groupDevices.Controls.Add(comboSynthOutput);
        groupDevices.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f, FontStyle.Bold);
        groupDevices.ForeColor = Color.White;
        groupDevices.Location = new Point(0, 3);
        groupDevices.Name = StringResolver.ResolveString(-1191073605);
        groupDevices.Size = new Size(387, 140);
        groupDevices.TabIndex = 6;
        groupDevices.TabStop = false;
        groupDevices.Tag = string.Empty;
        groupDevices.Text = StringResolver.ResolveString(-1191073621);
        //
        // groupEntries
        //
        groupEntries.BackColor = Color.FromArgb(54, 54, 62);
        groupEntries.Controls.Add(listViewEntries);
        groupEntries.Controls.Add(comboNoteEditor);
        groupEntries.Font = new Font(StringResolver.ResolveString(-1191080942), 8.25f, FontStyle.Bold);
        groupEntries.ForeColor = Color.White;
        groupEntries.Location = new Point(0, 149);
        groupEntries.Name = StringResolver.ResolveString(-1191073446);
        groupEntries.Size = new Size(741, 190);
        groupEntries.TabIndex = 8;
        groupEntries.TabStop = false;
        groupEntries.Tag = string.Empty;
        groupEntries.Text = StringResolver.ResolveString(-1191073462);
        //
        // colorDialog
        //
        colorDialog.AnyColor = true;
        colorDialog.FullOpen = true;
        colorDialog.SolidColorOnly = true;
        //
        // MidiMappingPanel
        //
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(54, 54, 62);
        Controls.Add(groupDevices);
        Controls.Add(groupOptions);
        Controls.Add(groupEntries);
        MinimumSize = new Size(750, 350);
        Name = StringResolver.ResolveString(-1191073411);
        Size = new Size(750, 350);
        ((ISupportInitialize)numericProgramNumber).EndInit();
        contextMenuEntries.ResumeLayout(false);
        ((ISupportInitialize)numericChannel).EndInit();
        ((ISupportInitialize)numericDelay).EndInit();
        groupOptions.ResumeLayout(false);
        groupOptions.PerformLayout();
        groupDevices.ResumeLayout(false);
        groupDevices.PerformLayout();
        groupEntries.ResumeLayout(false);
        ResumeLayout(false);
    }
}
