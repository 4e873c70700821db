/*
 * Opens the application's dialogs without showing them modally, sets their private controls
 * through StandIn.Field and calls their handlers through StandIn.Call, then checks what each
 * dialog gives back. The settings form's pages are filled from setters, switched through, edited
 * and committed with OK. The program dialog is checked for its 1..99 list and its fallback. The
 * splash runs on its own UI thread and is closed from the test thread, and the licence install
 * dialog is clicked while a timer closes any message box it opens. The load handlers are expected
 * to stop at their licence checks with LoadException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dordarix.MidiController;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Reads a private field by name and casts it. The cast throws if the field holds another type.
    /// </summary>
    static T Get<T>(object target, string field)
    {
        return (T)StandIn.Field(target, field);
    }

    [Fact]
    public void TheSettingsPagesFillFromTheirValuesAndGiveBackTheEdits()
    {
        using (SetupForm setup = new SetupForm())
        {
            MidiMappingPanel ports = setup.GetFirstPage();
            ports.SetSynthOutputName("Stand-in MIDI Out");
            ports.SetSynthInputName("Stand-in MIDI In 1");
            ports.SetAutomationInputName("Stand-in MIDI In 2");
            ports.SetDelay(45);
            ports.SetChannel(3);
            ports.SetProgramNumber(17);
            ports.SetLegacyMode(true);
            ports.SetSmartAllNotesOff(true);
            ports.GetEntries().Add("entry", 12);
            AdvancedPage knobs = setup.GetSecondPage();
            knobs.SetColor(Color.Red);
            knobs.SetLinearMovement(false);
            // All values go in before the form is shown, so each page must fill its controls from
            // them when it is first switched to.
            setup.Show();

            // The advanced page is switched to twice, so showing an initialized page again must
            // still work. The third page may be a placeholder, which does not report itself
            // initialized.
            foreach (UserControl page in new UserControl[] { ports, knobs, setup.GetThirdPage(), knobs })
            {
                StandIn.Call(setup, "SwitchControl", page);
                Assert.True(page.Visible, "visible " + page.GetType().Name);
                Assert.True(((ISettingsPanel)page).IsInitialized || page is PlaceholderPanel, "initialized");
            }

            Assert.Equal("Stand-in MIDI Out", Get<ComboBox>(ports, "comboSynthOutput").Text);
            Assert.Equal("Stand-in MIDI In 1", Get<ComboBox>(ports, "comboSynthInput").Text);
            Assert.Equal(45, Get<NumericUpDown>(ports, "numericDelay").Value);
            Assert.True(Get<RadioButton>(ports, "radioLegacyMode").Checked, "legacy");
            Assert.Equal("entry", Get<ListView>(ports, "listViewEntries").Items[0].Name);

            // The loop ended on the advanced page, so the ports page is hidden while it is edited,
            // and its edits must still count when OK is clicked.
            Assert.False(ports.Visible);
            Get<ComboBox>(ports, "comboSynthInput").SelectedItem = "Stand-in MIDI In 2";
            Get<NumericUpDown>(ports, "numericChannel").Value = 4;
            StandIn.Call(Get<RadioButton>(ports, "radioStandardMode"), "OnClick", EventArgs.Empty);
            // Clicking standard mode resets the delay shown to 30.
            Assert.Equal(30, Get<NumericUpDown>(ports, "numericDelay").Value);
            Get<RadioButton>(ports, "radioLegacyMode").Checked = true;
            Get<RadioButton>(knobs, "linearRadioButton").Checked = true;
            StandIn.Call(setup, "OkClicked", setup, EventArgs.Empty);

            Assert.Equal("Stand-in MIDI In 2", ports.GetSynthInputName());
            // With legacy mode checked again, OK gives back a delay of 100, which is neither the
            // 30 shown nor the 45 set.
            Assert.Equal(100, ports.GetDelay());
            Assert.Equal(4, ports.GetChannel());
            // The program number, the entries and the colour were not edited and come back as they
            // were set.
            Assert.Equal(17, ports.GetProgramNumber());
            Assert.True(ports.GetLegacyMode(), "legacy");
            Assert.Equal(12, ports.GetEntries()["entry"]);
            Assert.True(knobs.GetLinearMovement(), "linear movement");
            Assert.Equal(Color.Red.ToArgb(), knobs.GetColor().ToArgb());
        }
    }

    [Fact]
    public void TheLicenceChecksOfTheDialogsThrowWithoutALicence()
    {
        // Both load handlers stop at their licence check with LoadException.
        using (SetupForm setup = new SetupForm())
            Assert.Throws<LoadException>(() => StandIn.Call(setup, "OnLoad", EventArgs.Empty));
        using (ConfigDialog dialog = new ConfigDialog())
            Assert.Throws<LoadException>(() => StandIn.Call(dialog, "OnDialogLoad", dialog, EventArgs.Empty));
    }

    [Fact]
    public void TheProgramDialogListsOneToNinetyNineWithTheStoredProgramSelected()
    {
        using (ConfigDialog dialog = new ConfigDialog())
        {
            dialog.SetSelectedProgram(42);
            // FillPrograms lists 1..99 and selects the stored program, and OK reads that selection
            // back.
            StandIn.Call(dialog, "FillPrograms");
            ComboBox programs = Get<ComboBox>(dialog, "programComboBox");
            Assert.Equal(Enumerable.Range(1, 99).Cast<object>(), programs.Items.Cast<object>());
            Assert.Equal(42, programs.SelectedItem);
            StandIn.Call(dialog, "OnOkClick", dialog, EventArgs.Empty);
            Assert.Equal(42, dialog.GetSelectedProgram());
        }
        using (ConfigDialog dialog = new ConfigDialog())
        {
            dialog.SetSelectedProgram(150);
            // 150 lies outside 1..99, so the first item, 1, is expected to be selected instead.
            StandIn.Call(dialog, "FillPrograms");
            Assert.Equal(1, Get<ComboBox>(dialog, "programComboBox").SelectedItem);
        }
    }

    [Fact]
    public void TheSplashShowsAStatusAndClosesFromAnotherThread()
    {
        ScreenLayout splash = new ScreenLayout();
        // The splash runs its own message loop on a second thread, and its status, title and
        // device name are then set from the test thread.
        Thread thread = new Thread(() => Application.Run(splash));
        thread.Start();
        Assert.True(StandIn.Wait(() => splash.IsHandleCreated && splash.Visible));

        splash.SetStatusText("loading");
        splash.SetTitle("title");
        splash.SetDeviceName("device");
        Assert.Equal("loading", splash.GetStatusText());
        splash.CloseSplash();

        // CloseSplash must end that loop, so the thread finishes within 5 seconds and the form is
        // disposed.
        Assert.True(thread.Join(5000));
        Assert.True(splash.IsDisposed);
    }

    [Fact]
    public void TheLicenceInstallDialogRefusesAMissingFileAndCopiesAnExistingOne()
    {
        // A snapshot of the shared application data folder. It shows that a refused path copies
        // nothing in and an accepted file adds exactly one file.
        string[] before = Directory.GetFiles(Application.CommonAppDataPath);
        using (CopyFileDialog dialog = new CopyFileDialog())
        {
            dialog.Show();
            Get<TextBox>(dialog, "innerActionChangeText").Text = "/no/such/file";
            // Clicking with a missing path opens a modal box that would block PerformClick. This
            // timer ticks inside that box's message loop and records and closes every open form
            // other than the dialog.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
            List<string> boxes = new List<string>();
            closer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != dialog).ToList())
                {
                    boxes.Add(open.GetType().Name);
                    open.Close();
                }
            };
            closer.Start();
            Get<Button>(dialog, "innerActionChange").PerformClick();
            closer.Stop();
            Assert.NotEmpty(boxes);
            // The refused path leaves DialogResult at None.
            Assert.Equal(DialogResult.None, dialog.DialogResult);
            Assert.Equal(before, Directory.GetFiles(Application.CommonAppDataPath));

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "licence");
            Get<TextBox>(dialog, "innerActionChangeText").Text = file;
            Get<Button>(dialog, "innerActionChange").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // The copy is the single new file, and it has the same contents as the source.
            string copied = Directory.GetFiles(Application.CommonAppDataPath).Except(before).Single();
            Assert.Equal("licence", File.ReadAllText(copied));
            File.Delete(copied);
            File.Delete(file);
        }
    }

    [Fact]
    public void TheBundleDialogReturnsTheFileAndFolderChosen()
    {
        using (SetupDialog dialog = new SetupDialog())
        {
            Get<TextBox>(dialog, "fileText").Text = "/tmp/bundle";
            Get<TextBox>(dialog, "folderText").Text = "/tmp/folder";
            // The getters return the text boxes' contents exactly as typed.
            Assert.Equal("/tmp/bundle", dialog.GetSelectedFilePath());
            Assert.Equal("/tmp/folder", dialog.GetSelectedFolderPath());
        }
    }

    [Fact]
    public void TheProgressDialogShowsProgressAndCloses()
    {
        using (Form owner = new Form())
        {
            owner.Show();
            DataImportProgress progress = ProgressDialogs.CreateProgressControl(owner);
            progress.Show(owner);
            // Progress(1, 3) sets the bar's maximum to the total and its value to current plus
            // one, here 2.
            progress.Progress(1, 3);
            ProgressBar bar = (ProgressBar)progress.Controls[0];
            Assert.Equal(3, bar.Maximum);
            Assert.Equal(2, bar.Value);
            // DestroyProgressControl takes no argument and disposes the control that
            // CreateProgressControl made.
            ProgressDialogs.DestroyProgressControl();
            Assert.True(progress.IsDisposed);
        }
    }

    [Fact]
    public void TheProgramListDialogReturnsTheCheckedParametersWithTheirValues()
    {
        ModMatrixEditor patch = new ModMatrixEditor();
        using (ProgramListDialog dialog = new ProgramListDialog())
        {
            dialog.SetPrograms(patch);
            ListView list = Get<ListView>(dialog, "list");
            // The list has one item per parameter, keyed by the parameter's name.
            Assert.Equal(patch.GetAllParameters().Count, list.Items.Count);
            list.Items["modmatrix3"].Checked = true;
            // Only checked items are returned, each as its name with its value as text.
            Assert.Equal(new Dictionary<string, string> { { "modmatrix3", "27" } }, dialog.GetPrograms());
        }
    }
}
