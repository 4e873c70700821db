/*
 * Drives SynthMatrixController end to end through StandIn. Tests feed MIDI messages as hex text to
 * the synth or automation input and read what the controller sent back as hex lines. Each test
 * gets a connected, initialized controller whose start-up recall has already been consumed, so
 * Sent() holds only that test's traffic. The tests cover parameter and page sysex, program
 * changes, patch dumps and live edits from the synth, automation with scaling and holding, bank
 * transfers to a folder or a file, sending a sysex file with progress, and the licence-gated load
 * and save paths. Replies arrive asynchronously, so they are awaited with WaitForSent or Wait
 * rather than read at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class ControllerTests : IDisposable
{
    /// <summary>
    /// Owns the ports, the temporary folder and the record of sent lines, and is disposed last.
    /// </summary>
    readonly StandIn standIn = new StandIn();
    readonly SynthMatrixController controller;

    // knob12's parameter: first on the ENVELOPE1 page (40); primaryToggles': first on MAIN (32).
    static readonly string EnvelopeParameter = StringResolver.ResolveString(-1191097237);
    static readonly string MainParameter = StringResolver.ResolveString(-1191101745);
    static readonly string SwitchParameter = StringResolver.ResolveString(-1191076326);

    public ControllerTests()
    {
        controller = standIn.Connect();
        controller.EnsureInitialized();
        // Initializing sends a recall of program 0. Its last data byte is the program number, as
        // the program tests below show with 05 and 06.
        Assert.True(standIn.WaitForSent(line => line == "F0 10 02 00 00 00 F7"));
        // Cleared so that each test's Sent() starts empty.
        standIn.ClearSent();
    }

    public void Dispose()
    {
        // Polling is stopped before the controller is terminated and the ports are released.
        controller.Stop();
        controller.Terminate();
        standIn.Dispose();
    }

    /// <summary>
    /// Builds a patch with the given program and name, lets the test change it, and returns its
    /// serialized sysex as hex, which is the form the synth input is fed.
    /// </summary>
    static string Dump(int program, string name, Action<ModMatrixEditor> edit)
    {
        ModMatrixEditor patch = new ModMatrixEditor();
        patch.SetProgramIndex(program);
        patch.Rename(name);
        edit(patch);
        return StandIn.Hex(patch.SerializeToBytes());
    }

    [Fact]
    public void AParameterSetByNameGoesOutAfterThePageSelectOfItsPage()
    {
        // Setting a parameter first selects its page and then sends the value. Here 0x28 is page
        // 40 and 0x14 is the value 20.
        controller.SetParameter(EnvelopeParameter, 20);
        Assert.True(standIn.WaitForSent(line => line.StartsWith("F0 10 02 0A")));
        // A parameter on another page gets its own page select, 0x20 (32), before its value 5 goes
        // out.
        controller.SetParameter(MainParameter, 5);
        Assert.True(standIn.WaitForSent(line => line == "F0 10 02 0A 00 00 00 00 00 05 00 F7"));

        Assert.Equal(new[]
        {
            "F0 10 02 0B 28 00 F7", "F0 10 02 0A 00 00 00 00 00 14 00 F7",
            "F0 10 02 0B 20 00 F7", "F0 10 02 0A 00 00 00 00 00 05 00 F7"
        }, standIn.Sent());
    }

    [Fact]
    public void ProgramSelectAndStepsSendTheProgramChangeAndTheRecall()
    {
        controller.ApplyProgram(5);
        controller.IncrementProgram();
        controller.DecrementProgram();
        controller.DecrementProgram();

        // Every step sends a program change and the matching recall: 5, then up to 6, then down to
        // 5 and 4, which leaves program 4 active.
        Assert.Equal(new[] { "C0 05", "C0 06", "C0 05", "C0 04" }, standIn.Sent().Where(line => line.StartsWith("C0")).ToArray());
        Assert.Equal(new[] { "F0 10 02 00 00 05 F7", "F0 10 02 00 00 06 F7", "F0 10 02 00 00 05 F7", "F0 10 02 00 00 04 F7" },
            standIn.Sent().Where(line => line.StartsWith("F0 10 02 00 00")).ToArray());
        Assert.Equal(4, controller.ActiveProgramNumber);
    }

    [Fact]
    public void APatchDumpFromTheSynthLoadsTheModelAndRaisesTheSnapshot()
    {
        Dictionary<string, int> snapshot = null;
        controller.AddModulationChangedHandler((EventHandler<PresetSnapshotArgs>)((s, e) => snapshot = e.GetValues()));

        // The dump for program 9 carries the value 42 for the parameter. Loading it must fill the
        // model, set the active program and raise the snapshot.
        StandIn.Feed(standIn.SynthInput, Dump(9, "DUMPED", patch => ((Parameter)patch.GetAllParameters()[EnvelopeParameter]).Value = 42));

        Assert.True(StandIn.Wait(() => snapshot != null));
        Assert.Equal(42, snapshot[EnvelopeParameter]);
        Assert.Equal(42, controller.GetParameter(EnvelopeParameter).Value);
        Assert.Equal(9, controller.ActiveProgramNumber);
        // Values loaded from the synth count as unchanged, so the parameter is not dirty.
        Assert.False(controller.GetParameter(EnvelopeParameter).IsDirty());
    }

    [Fact]
    public void PageAndValueChangesFromTheSynthUpdateThePageAndTheParameter()
    {
        List<string> pages = new List<string>();
        List<ControllerBase.ParameterChange> changes = new List<ControllerBase.ParameterChange>();
        controller.AddModulationChangedHandler((EventHandler<RadioSelectionArgs>)((s, e) => pages.Add(e.GetPageName() + " " + e.GetNumber())));
        controller.ParameterChanged += (s, e) => changes.Add(e);

        // The same page select sent twice is expected to give a single page event. The raw value
        // 0x50 (80) is expected to read back as 63.
        StandIn.Feed(standIn.SynthInput, "F0 10 02 0B 28 00 F7", "F0 10 02 0B 28 00 F7", "F0 10 02 0A 00 00 00 00 00 50 00 F7");

        Assert.True(StandIn.Wait(() => changes.Count == 1));
        Assert.Equal(new[] { "ENVELOPE1 0" }, pages);
        Assert.Equal(EnvelopeParameter, changes[0].Name);
        Assert.Equal(63, changes[0].Value);
        Assert.Equal(63, controller.GetParameter(EnvelopeParameter).Value);

        // A low byte of 0x7E with a high byte of 01 is expected to set the parameter to 0.
        StandIn.Feed(standIn.SynthInput, "F0 10 02 0A 00 00 00 00 00 7E 01 F7");
        Assert.True(StandIn.Wait(() => changes.Count == 2));
        Assert.Equal(0, controller.GetParameter(EnvelopeParameter).Value);
    }

    [Fact]
    public void ModulationEditsFromTheSynthChangeTheRowsOfThePagesDestination()
    {
        List<UpdateKind> kinds = new List<UpdateKind>();
        controller.AddModulationChangedHandler((EventHandler<PatchChangeArgs>)((s, e) => kinds.Add(e.GetMode())));

        // After page 0x28 is selected, each 0F message edits one field of the row read back
        // through GetModulation(1), chosen by the byte before the value: 02 adds the row, 03 sets
        // source 7, 05 and 07 both count as amount changes, and 09 counts as a depth change.
        StandIn.Feed(standIn.SynthInput,
            "F0 10 02 0B 28 00 F7",
            "F0 10 02 0F 00 00 00 02 00 05 00 F7",
            "F0 10 02 0F 00 00 00 03 00 07 00 F7",
            "F0 10 02 0F 00 00 00 05 00 0A 00 F7",
            "F0 10 02 0F 00 00 00 07 00 01 00 F7",
            "F0 10 02 0F 00 00 00 09 00 00 00 F7");

        Assert.True(StandIn.Wait(() => kinds.Count == 5));
        Assert.Equal(new[] { UpdateKind.Added, UpdateKind.SourceChanged, UpdateKind.AmountChanged, UpdateKind.AmountChanged, UpdateKind.DepthChanged }, kinds.ToArray());
        IModulationSource row = controller.GetModulation(1);
        // The row's destination comes from the page selected, since no 0F message names it.
        Assert.Equal(ModulationEnums.EnumModulationDestinations.ENVELOPE1, row.Destination);
        Assert.Equal((ModulationEnums.EnumModulationSourcesModMatrix)7, row.Source);
        // The two amount messages, carrying 0A and 01, leave the amount at -10.
        Assert.Equal(-10, row.Amount);
        Assert.Equal(1, row.Quantize);
    }

    [Fact]
    public void MappedControllersSetTheirParametersScaledAndOthersAreForwarded()
    {
        // Both parameters are mapped to controller 7, so one CC 7 message sets both of them.
        controller.GetAutomationTable().Add(new ParameterEntry(EnvelopeParameter, 7));
        controller.GetAutomationTable().Add(new ParameterEntry(SwitchParameter, 7));

        // CC 7 at 0x40 (64) is scaled into each parameter's range, giving 31 for the envelope
        // parameter and 1 for the switch. CC 10 and the program change have no mapping and are
        // passed on unchanged, while the mapped CC 7 is not forwarded.
        StandIn.Feed(standIn.AutomationInput, "B0 07 40", "B0 0A 11", "C0 03");

        Assert.True(standIn.WaitForSent(line => line == "B0 0A 11"));
        Assert.True(standIn.WaitForSent(line => line == "C0 03"));
        Assert.Equal(31, controller.GetParameter(EnvelopeParameter).Value);
        Assert.Equal(1, controller.GetParameter(SwitchParameter).Value);
        // The scaled value 31 goes to the synth as parameter sysex, 0x1F.
        Assert.True(standIn.WaitForSent(line => line == "F0 10 02 0A 00 00 00 00 00 1F 00 F7"));
        Assert.DoesNotContain("B0 07 40", standIn.Sent());

        // While the editor holds the control of controller 7, the automation input leaves it alone.
        controller.SetHeldControllerNumber(7);
        // CC 7 at 0 is dropped while controller 7 is held, but CC 11 still passes through.
        StandIn.Feed(standIn.AutomationInput, "B0 07 00", "B0 0B 01");
        Assert.True(standIn.WaitForSent(line => line == "B0 0B 01"));
        Assert.Equal(31, controller.GetParameter(EnvelopeParameter).Value);

        // A parameter mapped again to another controller leaves its old one.
        controller.SetHeldControllerNumber(128);
        // Setting the hold to 128, outside the controller numbers 0..127, ends the hold. The
        // envelope parameter is then mapped to controller 9.
        controller.GetAutomationTable().Add(new ParameterEntry(EnvelopeParameter, 9));
        // CC 9 at 127 now drives the envelope parameter to its top, 63, while CC 7 at 0 only sets
        // the switch to 0.
        StandIn.Feed(standIn.AutomationInput, "B0 09 7F", "B0 07 00");
        Assert.True(StandIn.Wait(() => controller.GetParameter(SwitchParameter).Value == 0));
        Assert.Equal(63, controller.GetParameter(EnvelopeParameter).Value);
    }

    [Fact]
    public void TheConnectionDialogsQueryGoesOutAsOneSysex()
    {
        using (Dordarix.MidiController.AboutForm about = new Dordarix.MidiController.AboutForm(controller))
            StandIn.Call(about, "OnQueryClick", about, EventArgs.Empty);
        // The test waits on the tail and then checks the whole line, so the query must go out as
        // one message and not in pieces.
        Assert.True(standIn.WaitForSent(line => line.EndsWith("0D 01 00 F7")));
        Assert.Contains("F0 10 02 0D 01 00 F7", standIn.Sent());
    }

    [Fact]
    public void ABankTransferToAFolderWritesEachPatchTheSynthSends()
    {
        controller.StartDirectoryTransfer(standIn.Folder);
        // Starting the transfer sends the bank request. Starting a file transfer while this one
        // runs is expected to throw AppException.
        Assert.True(standIn.WaitForSent(line => line == "F0 10 02 02 00 F7"));
        Assert.Throws<AppException>(() => controller.StartFileTransfer(standIn.Folder + ".syx"));

        // One dump for each program from 0 to 99, each written to a file of its own.
        StandIn.Feed(standIn.SynthInput, Enumerable.Range(0, 100).Select(i => Dump(i, "P" + i, patch => { })).ToArray());

        Assert.True(StandIn.Wait(() => Directory.GetFiles(standIn.Folder).Length == 100));
        // A file is named by the program number padded to three digits and then the patch name, so
        // program 42 named P42 gives 042 P42. It holds the dump bytes unchanged.
        string file = Path.Combine(standIn.Folder, "042 P42" + FileNameHelper.DefaultExtension);
        Assert.Equal(Dump(42, "P42", patch => { }), StandIn.Hex(File.ReadAllBytes(file)));
    }

    [Fact]
    public void ABankTransferToAFileWritesThePatchesAndTheMessagesTheSynthSends()
    {
        string file = standIn.Folder + ".syx";
        controller.StartFileTransfer(file);
        string dump = Dump(1, "ONE", patch => { });
        // The counter byte is kept below 128 by i % 128, so every data byte stays within 7 bits.
        string[] messages = Enumerable.Range(0, 100).Select(i => "F0 10 02 01 01 " + (i % 128).ToString("X2") + " F7").ToArray();
        StandIn.Feed(standIn.SynthInput, new[] { dump }.Concat(messages).ToArray());

        Assert.True(StandIn.Wait(() => File.Exists(file) && new FileInfo(file).Length > 0));
        // The file holds the dump followed by all 100 messages, byte for byte, in the order they
        // were fed.
        Assert.Equal(string.Join(" ", new[] { dump }.Concat(messages)), StandIn.Hex(File.ReadAllBytes(file)));
        File.Delete(file);
    }

    [Fact]
    public void SendFileWithProgressSendsEachMessageOfTheFile()
    {
        string file = standIn.Folder + ".syx";
        // Three sysex messages with a stray 0x33 between the first two. Only the F0..F7 spans are
        // sent.
        File.WriteAllBytes(file, new byte[] { 0xF0, 1, 0xF7, 0x33, 0xF0, 2, 2, 0xF7, 0xF0, 3, 0xF7 });
        List<string> progress = new List<string>();

        controller.SendFileWithProgress(file, (current, total) => progress.Add(current + "/" + total));

        // Progress is reported before each message as index/total, so the last call is 2/3, not
        // 3/3.
        Assert.Equal(new[] { "0/3", "1/3", "2/3" }, progress);
        Assert.Equal(new[] { "F0 01 F7", "F0 02 02 F7", "F0 03 F7" }, standIn.Sent().Where(line => line.StartsWith("F0 0")).ToArray());
        // A missing file throws AppException.
        Assert.Throws<AppException>(() => controller.SendFileWithProgress(file + ".missing", (current, total) => { }));
        File.Delete(file);
    }

    [Fact]
    public void BundlesAndSysexFilesLoadAndSaveBehindTheirLicenceChecks()
    {
        // Without a licence, importing a bundle and saving a patch file both throw LoadException.
        Assert.Throws<LoadException>(() => controller.ImportBundle(standIn.Folder));
        Assert.Throws<LoadException>(() => controller.SavePatchFile(standIn.Folder));

        string bundle = standIn.Folder + ".bundle";
        File.WriteAllText(bundle, string.Empty);
        // Two default patches, with bytes 4 and 5 set to 1 in the first and to 2 in the second.
        // These give the programs 1 and 2 that the checks below expect.
        File.WriteAllBytes(bundle, Enumerable.Range(1, 2).SelectMany(i => new ModMatrixEditor().SerializeToBytes().Select((b, j) => j == 4 || j == 5 ? (byte)i : b)).ToArray());
        // Loading the bundle makes its first patch, program 1, active and sends that program
        // change.
        controller.LoadFromFile(bundle, new BundleReader());
        Assert.Equal(1, controller.ActiveProgramNumber);
        Assert.Contains("C0 01", standIn.Sent());

        IEnumerable<Tuple<string, Patch>> pages = controller.ExtractBundleToDirectory(bundle, standIn.Folder);
        // Extracting names each page by its three-digit program number and writes one file per
        // patch.
        Assert.Equal(new[] { "001", "002" }, pages.Select(page => page.Item1).ToArray());
        Assert.Equal(2, Directory.GetFiles(standIn.Folder).Length);

        controller.SetParameter(MainParameter, 9);
        string saved = standIn.Folder + ".syx";
        // The private save is called directly with the sysex format. Reloading the file shows that
        // the value 9 set just before was written.
        StandIn.Call(controller, "SaveToFile", saved, new SysexFileFormat());
        ModMatrixEditor reloaded = new ModMatrixEditor();
        new SysexFileFormat().Load(saved, reloaded);
        Assert.Equal(9, ((Parameter)reloaded.GetAllParameters()[MainParameter]).Value);
        File.Delete(bundle);
        File.Delete(saved);
    }
}
