/*
 * Checks settings creation, saving and reset, a file lock as seen by a second holder, and the
 * sections of a diagnostic report. The settings test works on the shared file under the common
 * application data folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xplorer.Service.Settings;
using Xunit;

public class SupportTests
{
    static string SettingsPath
    {
        get { return Path.Combine(Application.CommonAppDataPath, "AllUsersSettings.xml"); }
    }

    [Fact]
    public void SettingsAreCreatedWithDefaultsWhenMissingOrUnreadableSavedAndReset()
    {
        SettingsStore.ResetSettings();
        // With the file gone, GetSettings returns defaults and writes the file again.
        File.Delete(SettingsPath);
        Assert.Equal(30, SettingsStore.GetSettings().SysexTransmitDelay);
        Assert.True(File.Exists(SettingsPath));

        SettingsStore.ResetSettings();
        // Unreadable content also falls back to defaults instead of throwing.
        File.WriteAllText(SettingsPath, "not xml");
        AllUsersSettings settings = SettingsStore.GetSettings();
        Assert.Equal(1, settings.MidiChannel);
        Assert.NotEmpty(settings.AutomationTable);

        settings.MidiChannel = 7;
        SettingsStore.SaveSettings(settings);
        Assert.Contains("<MidiChannel>7</MidiChannel>", File.ReadAllText(SettingsPath));

        // Reset drops the saved channel 7 and gives the default 1 again.
        SettingsStore.ResetSettings();
        Assert.Equal(1, SettingsStore.GetSettings().MidiChannel);
    }

    [Fact]
    public void ASecondLockOnTheSameFileSeesItInUse()
    {
        string dir = Path.GetTempPath();
        string name = "lock-" + Guid.NewGuid().ToString("N");
        using (FileLock first = new FileLock(dir, name))
        using (FileLock second = new FileLock(dir, name))
        {
            // A lock sees the file in use only while the other holder has opened it and not
            // committed.
            Assert.False(second.IsFileInUse());
            first.OpenFile();
            Assert.True(second.IsFileInUse());
            first.CommitFile();
            Assert.False(second.IsFileInUse());

            // A lock refused while the file is held elsewhere is taken once it is free.
            first.OpenFile();
            second.OpenFile();
            first.CommitFile();
            second.OpenFile();
            // The second lock now holds the file, so the first lock sees it in use.
            Assert.True(first.IsFileInUse());
        }
    }

    [Fact]
    public void TheReportOfACodedExceptionHoldsItsSections()
    {
        // The report comes from an outer exception wrapping an ErrorCatalog, and it must contain
        // each of three resolved section strings.
        string report = DiagnosticReport.BuildReport(new InvalidOperationException("outer", new ErrorCatalog(64)), "input");
        Assert.Contains(StringResolver.ResolveString(-1191112752), report);
        Assert.Contains(StringResolver.ResolveString(-1191113954), report);
        Assert.Contains(StringResolver.ResolveString(-1191112736), report);
    }
}
