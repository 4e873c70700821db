/*
 * Exercises the patch model: serializing and loading, splitting a bundle file, saving a sysex
 * file, editing modulation-matrix rows, randomizing within range, and clamping. Most tests build
 * patches with RandomPatch and compare them through Values, a map from each parameter name to its
 * value. Two patches therefore match when every parameter value matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class ModelTests
{
    static ModMatrixEditor RandomPatch(int program, string name)
    {
        // The bank is one above the program so the two can be told apart after loading, as with
        // program 12 and bank 13.
        ModMatrixEditor patch = new ModMatrixEditor();
        patch.Randomize(new Dictionary<string, string>());
        patch.RandomizeMatrix();
        patch.Rename(name);
        patch.SetProgramIndex(program);
        patch.SetBankIndex(program + 1);
        return patch;
    }

    static Dictionary<string, int> Values(Patch patch)
    {
        return patch.GetAllParameters().Values.Cast<Parameter>().ToDictionary(p => p.Name, p => p.Value);
    }

    [Fact]
    public void APatchSerializedAndLoadedBackHasTheSameValues()
    {
        ModMatrixEditor patch = RandomPatch(12, "LOADED");
        ModMatrixEditor loaded = new ModMatrixEditor();
        // Loading brings back values, rows, name and both indexes, and serializing again gives
        // identical bytes.
        loaded.LoadFromBytes(patch.SerializeToBytes());

        Assert.Equal(Values(patch), Values(loaded));
        Assert.Equal(patch.GetRows().Select(r => new { r.Source, r.Amount, r.Quantize, r.Destination }), loaded.GetRows().Select(r => new { r.Source, r.Amount, r.Quantize, r.Destination }));
        Assert.Equal("LOADED", loaded.Name);
        Assert.Equal(12, loaded.GetProgramIndex());
        Assert.Equal(13, loaded.GetBankIndex());
        Assert.Equal(patch.SerializeToBytes(), loaded.SerializeToBytes());
        Assert.Throws<ArgumentException>(() => loaded.LoadFromBytes(new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0xF7 }));
    }

    [Fact]
    public void ABundleSplitsIntoItsPatchesWithTheirNames()
    {
        string file = Path.GetTempFileName();
        byte[] other = { 0xF0, 0x10, 0x02, 0x0B, 0x20, 0x00, 0xF7 };
        ModMatrixEditor[] patches = { RandomPatch(1, "FIRST"), RandomPatch(2, "SECOND"), RandomPatch(3, "") };
        // The same non-dump sysex comes before the first patch and after each patch, and LoadMulti
        // skips it.
        File.WriteAllBytes(file, other.Concat(patches.SelectMany(p => p.SerializeToBytes().Concat(other))).ToArray());

        ICollection<Tuple<string, Patch>> loaded = new BundleReader().LoadMulti(file);

        // Each label is the program index padded to three digits, then a space and the name. An
        // empty name leaves only the digits, as in 003.
        Assert.Equal(new[] { "001 FIRST", "002 SECOND", "003" }, loaded.Select(t => t.Item1).ToArray());
        Assert.Equal(patches.Select(Values), loaded.Select(t => Values(t.Item2)));
        File.Delete(file);
    }

    [Fact]
    public void ASysexFileSavedAndLoadedGivesTheSamePatch()
    {
        string file = Path.GetTempFileName();
        ModMatrixEditor patch = RandomPatch(7, "FILE");
        new SysexFileFormat().Save(file, patch);
        ModMatrixEditor loaded = new ModMatrixEditor();
        new SysexFileFormat().Load(file, loaded);

        Assert.Equal(patch.SerializeToBytes(), loaded.SerializeToBytes());
        File.WriteAllBytes(file, new byte[] { 0xF0, 0x01, 0xF7 });
        Assert.Throws<InvalidDataException>(() => new SysexFileFormat().Load(file, loaded));
        File.Delete(file);
    }

    [Fact]
    public void RowChangesAddsAndFullDestinationsBehaveAsTheControllerExpects()
    {
        ModMatrixEditor patch = new ModMatrixEditor();
        List<ControllerBase.ParameterChange> changes = new List<ControllerBase.ParameterChange>();
        int none = (int)ModulationEnums.EnumModulationSourcesModMatrix.NONE;
        int envelope = (int)ModulationEnums.EnumModulationDestinations.ENVELOPE1;
        int lfo = (int)ModulationEnums.EnumModulationDestinations.LFO1;

        // Row numbers passed in start at 1, while FindEmptyRow and GetRows count from 0. Rows 1 to
        // 5 fill indexes 0 to 4, so the next empty index is 5.
        Assert.Equal(0, patch.FindEmptyRow());
        for (int row = 1; row <= 5; row++)
            patch.AssignRow(row, 10, IModulationSource.DefaultQuantize, envelope, row, changes.Add);
        Assert.Equal(5, patch.FindEmptyRow());
        Assert.False(patch.IsDestinationFull(ModulationEnums.EnumModulationDestinations.ENVELOPE1));
        // A destination takes six rows. Number counts a row among those sharing its destination
        // from 0, so the sixth ENVELOPE1 row is 5.
        patch.AssignRow(6, 10, 0, envelope, 6, null);
        Assert.True(patch.IsDestinationFull(ModulationEnums.EnumModulationDestinations.ENVELOPE1));
        Assert.Equal(5, patch.GetRows()[5].Number);

        // Moving row 6 to LFO1 frees an ENVELOPE1 slot, and the row becomes the first LFO1 row,
        // number 0.
        patch.ApplyRowChange(6, 10, 0, lfo, 6, envelope, changes.Add);
        Assert.False(patch.IsDestinationFull(ModulationEnums.EnumModulationDestinations.ENVELOPE1));
        Assert.Equal(ModulationEnums.EnumModulationDestinations.LFO1, patch.GetRows()[5].Destination);
        Assert.Equal(0, patch.GetRows()[5].Number);

        // Row 2 is asked for -80 and reads back -63, the bottom of the amount range. Setting row
        // 3's source to NONE empties it, so index 2 becomes the lowest empty row.
        patch.ApplyAmountChange(2, -80, envelope, 2, null);
        patch.ApplyQuantizeChange(2, envelope, 1, 2, null);
        patch.ApplySourceChange(none, -63, 1, envelope, 3, null);
        Assert.Equal(-63, patch.GetRows()[1].Amount);
        Assert.Equal(1, patch.GetRows()[1].Quantize);
        Assert.Equal(2, patch.FindEmptyRow());

        // The row's routing parameter carries the edit to the synth: its page, source and amount.
        ModRoutingParameter routing = (ModRoutingParameter)patch.GetAllParameters()["modmatrix2"];
        Assert.True(routing.IsDirty());
        Assert.Equal(40, routing.GetScreenNumber());
        // The row's amount of -63 comes back from GetAmount as 63.
        Assert.Equal(63, routing.GetAmount());
        Assert.Equal(2, routing.Value);
        // Only calls given a callback report a change: one name each for rows 1 to 5 and for the
        // move of row 6, in call order. Calls passed null add nothing.
        Assert.Equal(new[] { "modmatrix1", "modmatrix2", "modmatrix3", "modmatrix4", "modmatrix5", "modmatrix6" }, changes.Select(c => c.Name).ToArray());
    }

    [Fact]
    public void RandomizeKeepsEveryValueInItsRangeAndTheGivenValues()
    {
        string name = StringResolver.ResolveString(-1191097223);
        for (int i = 0; i < 20; i++)
        {
            ModMatrixEditor patch = RandomPatch(0, "R");
            // In each of 20 rounds, every parameter stays within its own minimum and maximum,
            // every row amount stays in -63..63, and no destination has more than six rows with a
            // source other than NONE.
            Assert.All(patch.GetAllParameters().Values.Cast<Parameter>(), p => Assert.InRange(p.Value, p.Minimum, p.Maximum));
            Assert.All(patch.GetRows(), r => Assert.InRange(r.Amount, -63, 63));
            Assert.All(Enum.GetValues(typeof(ModulationEnums.EnumModulationDestinations)).Cast<ModulationEnums.EnumModulationDestinations>(),
                d => Assert.True(patch.GetRows().Count(r => r.Destination == d && r.Source != ModulationEnums.EnumModulationSourcesModMatrix.NONE) <= 6));
        }

        ModMatrixEditor pinned = new ModMatrixEditor();
        // A given value in range is kept, as with -12. One out of range is clamped, so 99 becomes
        // 31.
        pinned.Randomize(new Dictionary<string, string> { { name, "-12" } });
        Assert.Equal(-12, ((Parameter)pinned.GetAllParameters()[name]).Value);
        pinned.Randomize(new Dictionary<string, string> { { name, "99" } });
        Assert.Equal(31, ((Parameter)pinned.GetAllParameters()[name]).Value);
    }

    [Fact]
    public void AClampedValueStaysInRangeAndIsNotSentBack()
    {
        IntParameter parameter = (IntParameter)new ModMatrixEditor().GetAllParameters()[StringResolver.ResolveString(-1191097223)];
        // SetClampedValue limits the value to -31..31 and leaves the parameter not dirty, so
        // nothing is marked to send.
        parameter.SetClampedValue(100);
        Assert.Equal(31, parameter.Value);
        parameter.SetClampedValue(-100);
        Assert.Equal(-31, parameter.Value);
        Assert.False(parameter.IsDirty());
        Assert.Equal(new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0x28, 0x00, 0xF7 }, parameter.BuildSysEx().GetBytes());
    }
}
