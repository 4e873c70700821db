/*
 * Holds a synth patch built from a fixed table of panel parameters and a modulation matrix of
 * rows, each registered with the base patch as a parameter. Every row edit passes through SetRow,
 * which clamps the amount, renumbers rows per destination and updates the row's parameter and
 * sysex bytes, and it can notify a handler. SerializeToBytes and LoadFromBytes write and read one
 * fixed-length dump in the same order: header, bank, program, name, panel values, then four bytes
 * per row. rows and rowParameters are kept in step by index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// The synth's patch: the panel parameters, the modulation matrix of 20 rows, the bank (target
/// slot) and program index, and the patch dump that carries it all to and from the synth.
/// </summary>
internal sealed class ModMatrixEditor : Patch
{
    /// <summary>
    /// Receives the name and new value of a row parameter after SetRow changes it; callers pass
    /// null to skip it.
    /// </summary>
    internal delegate void ParameterChangedHandler(ControllerBase.ParameterChange change);

    /// <summary>
    /// The rows a destination can take at most: one for each matrix dial of its panel page.
    /// </summary>
    private const int RowsPerDestination = 6;
    /// <summary>
    /// The constructor makes exactly this many rows and row parameters, and the dump gives each row
    /// four bytes.
    /// </summary>
    private const int RowCount = 20;
    /// <summary>
    /// Names take this many ASCII bytes in the dump, padded or cut to fit.
    /// </summary>
    private const int NameLength = 16;
    /// <summary>
    /// Amounts are clamped to plus or minus this value and stored offset by it, so -63 to 63
    /// becomes bytes 0 to 126.
    /// </summary>
    private const int AmountLimit = 63;
    /// <summary>
    /// Row parameters are named by this prefix and their 1-based row, giving modmatrix1 up to
    /// modmatrix20.
    /// </summary>
    private const string RowParameterPrefix = "modmatrix";

    /// <summary>
    /// The panel parameters: each is named by the key the main window's control for it is named
    /// by, so binding, sending and snapshots meet under one name. The order is the order of the
    /// values in the patch dump; each parameter's index is its place among those of its page.
    /// </summary>
    private static readonly ParameterInfo[] Parameters =
    {
        new ParameterInfo(-1191101745, 0, 63, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191101697, -31, 31, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191101807, 0, 63, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191101793, 0, 1, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191101770, 0, 1, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191101615, 0, 1, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191101622, 0, 63, ModulationEnums.EnumPages.MAIN),
        new ParameterInfo(-1191097237, 0, 63, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191076986, 0, 63, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191076895, 0, 63, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191076214, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191076192, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191076005, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191097223, -31, 31, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191097319, 0, 63, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191075940, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191075892, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191075867, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191075888, 0, Enum.GetValues(typeof(ModulationEnums.EnumModes)).Length - 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191104448, 0, 1, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191077795, 0, 63, ModulationEnums.EnumPages.ENVELOPE1),
        new ParameterInfo(-1191104491, 0, 1, ModulationEnums.EnumPages.LFO1),
        new ParameterInfo(-1191103693, 0, 127, ModulationEnums.EnumPages.LFO1),
        new ParameterInfo(-1191076268, 0, Enum.GetValues(typeof(ModulationEnums.EnumRates)).Length - 1, ModulationEnums.EnumPages.LFO1),
        new ParameterInfo(-1191083536, 0, Enum.GetValues(typeof(ModulationEnums.EnumWaveShapes)).Length - 1, ModulationEnums.EnumPages.LFO1),
        new ParameterInfo(-1191083558, 0, Enum.GetValues(typeof(ModulationEnums.EnumLFOWaveShapes)).Length - 1, ModulationEnums.EnumPages.LFO1),
        new ParameterInfo(-1191076308, 0, 1, ModulationEnums.EnumPages.TRACK1),
        new ParameterInfo(-1191076326, 0, 1, ModulationEnums.EnumPages.TRACK1),
        new ParameterInfo(-1191076225, 0, Enum.GetValues(typeof(ModulationEnums.EnumModes)).Length - 1, ModulationEnums.EnumPages.TRACK1),
        new ParameterInfo(-1191076302, 0, 1, ModulationEnums.EnumPages.TRACK1),
        new ParameterInfo(-1191104501, 0, 1, ModulationEnums.EnumPages.TRACK1),
        new ParameterInfo(-1191076105, 0, Enum.GetValues(typeof(ModulationEnums.EnumWaveShapes)).Length - 1, ModulationEnums.EnumPages.RAMP1),
        new ParameterInfo(-1191103499, 0, 63, ModulationEnums.EnumPages.RAMP1),
        new ParameterInfo(-1191077845, 0, 63, ModulationEnums.EnumPages.RAMP1),
        new ParameterInfo(-1191077831, 0, 63, ModulationEnums.EnumPages.RAMP1),
        new ParameterInfo(-1191077883, 0, 63, ModulationEnums.EnumPages.RAMP1),
        new ParameterInfo(-1191077791, 0, 63, ModulationEnums.EnumPages.RAMP1),
        new ParameterInfo(-1191076356, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191076429, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191076445, 0, 127, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191077292, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191104414, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191104427, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191077183, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191077238, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191077089, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191077081, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191097271, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191103521, 0, 63, ModulationEnums.EnumPages.OSCILLATORS),
        new ParameterInfo(-1191103712, 0, 63, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191076153, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191103581, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191103602, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191103588, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191103509, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191104474, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191097011, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191097000, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191097180, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191097165, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191097185, 0, 1, ModulationEnums.EnumPages.FILTER),
        new ParameterInfo(-1191096406, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191096435, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191096338, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191096335, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191097123, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191097098, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191097310, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191097333, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191104393, 0, Enum.GetValues(typeof(ModulationEnums.EnumWaveShapes)).Length - 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191103698, 0, Enum.GetValues(typeof(ModulationEnums.EnumLevels)).Length - 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191083541, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
        new ParameterInfo(-1191075984, 0, 1, ModulationEnums.EnumPages.AMPLIFIER),
    };

    /// <summary>
    /// Panel parameters in table order, which is the order SerializeToBytes and LoadFromBytes walk.
    /// </summary>
    private readonly List<Parameter> panelParameters = new List<Parameter>();
    /// <summary>
    /// rows and rowParameters run in parallel: entry i of each belongs to row i + 1.
    /// </summary>
    private readonly List<IModulationSource> rows = new List<IModulationSource>();
    private readonly List<ModRoutingParameter> rowParameters = new List<ModRoutingParameter>();
    /// <summary>
    /// Written as the two bytes after the header; the byte cast in SerializeToBytes keeps only the
    /// low 8 bits.
    /// </summary>
    private int bankIndex;
    private int programIndex;

    public ModMatrixEditor()
    {
        // Counts the parameters seen so far on each page. A missing page reads as 0, so the first
        // parameter of a page gets index 0, the next 1, and so on.
        Dictionary<ModulationEnums.EnumPages, int> indexes = new Dictionary<ModulationEnums.EnumPages, int>();
        foreach (ParameterInfo info in Parameters)
        {
            int index;
            indexes.TryGetValue(info.Page, out index);
            indexes[info.Page] = index + 1;
            // The page index goes into byte 5 of the parameter's sysex message; the other bytes
            // are the same for every panel parameter.
            byte[] curve = { 0xF0, 0x10, 0x02, 0x0A, 0x00, (byte)index, 0x00, 0x00, 0x00, 0x00, 0x00, 0xF7 };
            IntParameter parameter = new IntParameter(StringResolver.ResolveString(info.Key), (int)info.Page, 0, info.Minimum, info.Maximum, info.Minimum, new SysExBytes(curve), info.Key);
            panelParameters.Add(parameter);
            // Each parameter goes both into panelParameters, for dump order, and into the patch
            // through Add.
            Add(parameter);
        }
        for (int row = 1; row <= RowCount; row++)
        {
            IModulationSource modulation = new IModulationSource();
            rows.Add(modulation);
            // Every row starts with the same message bytes; SetRow later writes the quantize
            // setting into byte 8 and the amount's sign into byte 10.
            byte[] curve = { 0xF0, 0x10, 0x02, 0x0F, 0x00, 0x00, 0x00, (byte)ModulationEnums.EnumModulationEditCommands.MESSAGE, 0x00, 0x00, 0x00, 0xF7 };
            // A new row has source NONE, so its parameter starts at that value on the page of the
            // row's default destination.
            ModRoutingParameter parameter = new ModRoutingParameter(RowParameterPrefix + row.ToString(CultureInfo.InvariantCulture), ModulationEnums.GetPageForDestination(modulation.Destination), 0, 0, (int)ModulationEnums.EnumModulationSourcesModMatrix.NONE, (int)modulation.Source, new SysExBytes(curve), row);
            rowParameters.Add(parameter);
            Add(parameter);
        }
        Rename(string.Empty);
        // Clearing the dirty flags after setup keeps a freshly built patch from counting as
        // edited.
        foreach (Parameter parameter in GetAllParameters().Values)
        {
            parameter.SetDirty(false);
        }
    }

    public int GetBankIndex()
    {
        return bankIndex;
    }

    public void SetBankIndex(int value)
    {
        bankIndex = value;
    }

    public int GetProgramIndex()
    {
        return programIndex;
    }

    public void SetProgramIndex(int value)
    {
        programIndex = value;
    }

    public ReadOnlyCollection<IModulationSource> GetRows()
    {
        return rows.AsReadOnly();
    }

    /// <summary>
    /// The 0-based index of the first row without a source, or -1 when every row has one.
    /// </summary>
    public int FindEmptyRow()
    {
        // A row that has a destination but source NONE still counts as empty.
        return rows.FindIndex(row => row.Source == ModulationEnums.EnumModulationSourcesModMatrix.NONE);
    }

    /// <summary>
    /// True when the destination already has a row with a source for every matrix dial.
    /// </summary>
    public bool IsDestinationFull(ModulationEnums.EnumModulationDestinations destination)
    {
        // Rows with source NONE are not counted, whatever their destination, so six rows with a
        // source fill a destination.
        return rows.Count(row => row.Destination == destination && row.Source != ModulationEnums.EnumModulationSourcesModMatrix.NONE) >= RowsPerDestination;
    }

    /// <summary>
    /// Fills a row (1-based) with a source, amount, quantize setting and destination.
    /// </summary>
    public void AssignRow(int source, int amount, int quantize, int destination, int row, ParameterChangedHandler handler)
    {
        SetRow(row, source, amount, quantize, destination, handler);
    }

    public void ApplySourceChange(int source, int amount, int quantize, int destination, int row, ParameterChangedHandler handler)
    {
        SetRow(row, source, amount, quantize, destination, handler);
    }

    /// <summary>
    /// Changes a row's amount, kept within -63 to 63.
    /// </summary>
    public void ApplyAmountChange(int source, int amount, int destination, int row, ParameterChangedHandler handler)
    {
        // Keeps the row's stored quantize setting; row is 1-based, so row 1 reads rows[0].
        SetRow(row, source, amount, rows[row - 1].Quantize, destination, handler);
    }

    public void ApplyQuantizeChange(int source, int destination, int quantize, int row, ParameterChangedHandler handler)
    {
        // Keeps the row's stored amount, which SetRow has already clamped.
        SetRow(row, source, rows[row - 1].Amount, quantize, destination, handler);
    }

    /// <summary>
    /// Moves a row from its previous destination to a new one.
    /// </summary>
    public void ApplyRowChange(int source, int amount, int quantize, int destination, int row, int previousDestination, ParameterChangedHandler handler)
    {
        // SetRow renumbers every row, which updates the numbering of both the old and the new
        // destination.
        SetRow(row, source, amount, quantize, destination, handler);
    }

    /// <summary>
    /// Gives every row a random source, amount and quantize setting, and a random destination that
    /// still has room.
    /// </summary>
    public void RandomizeMatrix()
    {
        // Clearing every source first makes IsDestinationFull count only rows placed in this pass,
        // so the previous rows cannot block a destination.
        foreach (IModulationSource row in rows)
        {
            row.Source = ModulationEnums.EnumModulationSourcesModMatrix.NONE;
        }
        int destinations = ModulationEnums.GetDestinationValues().Length;
        for (int row = 1; row <= RowCount; row++)
        {
            int destination;
            do
            {
                // Draws again while the drawn destination already has six rows with a source.
                destination = Next(0, destinations - 1);
            }
            while (IsDestinationFull((ModulationEnums.EnumModulationDestinations)destination));
            // No handler is passed, so no change is reported for each row.
            SetRow(row, Next(0, (int)ModulationEnums.EnumModulationSourcesModMatrix.NONE), Next(-AmountLimit, AmountLimit), Next(0, 1), destination, null);
        }
    }

    private void SetRow(int row, int source, int amount, int quantize, int destination, ParameterChangedHandler handler)
    {
        // row is 1-based; 0 or a value above RowCount throws from the list indexer.
        IModulationSource modulation = rows[row - 1];
        modulation.Source = (ModulationEnums.EnumModulationSourcesModMatrix)source;
        // Example: 100 becomes 63 and -80 becomes -63.
        modulation.Amount = Math.Max(-AmountLimit, Math.Min(AmountLimit, amount));
        modulation.Quantize = quantize;
        modulation.Destination = (ModulationEnums.EnumModulationDestinations)destination;
        // Renumbering follows every change, because moving one row shifts the numbers of later
        // rows that share its old or new destination.
        Renumber();

        ModRoutingParameter parameter = rowParameters[row - 1];
        // The row parameter moves to the page of its current destination.
        parameter.SetScreenNumber(ModulationEnums.GetPageForDestination(modulation.Destination));
        parameter.Curve.SetByte(8, (byte)modulation.Quantize);
        // The sign goes into byte 10 and the magnitude goes through SetAmount. Amount -20 sets
        // byte 10 to 1 and the amount to 20; amount 20 sets byte 10 to 0 and the amount to 20.
        parameter.Curve.SetByte(10, (byte)(modulation.Amount < 0 ? 1 : 0));
        parameter.SetAmount(Math.Abs(modulation.Amount));
        parameter.Value = source;
        if (handler != null)
        {
            // The handler gets the parameter's name and the source value just set.
            handler(new ControllerBase.ParameterChange(parameter.Name, parameter.Value));
        }
    }

    /// <summary>
    /// Numbers each row among the rows of its destination, in row order.
    /// </summary>
    private void Renumber()
    {
        // Example: rows with destinations A, B, A get numbers 0, 0 and 1.
        Dictionary<ModulationEnums.EnumModulationDestinations, int> counts = new Dictionary<ModulationEnums.EnumModulationDestinations, int>();
        foreach (IModulationSource row in rows)
        {
            int count;
            counts.TryGetValue(row.Destination, out count);
            row.Number = count;
            counts[row.Destination] = count + 1;
        }
    }

    /// <summary>
    /// The patch dump: the header, the bank and program index, the name, each panel parameter's
    /// value less its minimum, each row's source, amount plus 63, quantize and destination, and F7.
    /// </summary>
    public byte[] SerializeToBytes()
    {
        // The dump begins with a copy of the header signature.
        List<byte> dump = new List<byte>(PatchData.HeaderSignature);
        dump.Add((byte)bankIndex);
        dump.Add((byte)programIndex);
        // A null name counts as no name. A name is padded with spaces or cut to 16 characters, so
        // "Lead" takes 16 bytes with 12 trailing spaces, and non-ASCII characters become '?'.
        dump.AddRange(Encoding.ASCII.GetBytes((Name ?? string.Empty).PadRight(NameLength).Substring(0, NameLength)));
        foreach (Parameter parameter in panelParameters)
        {
            // Values are stored relative to the minimum so that signed ranges fit a byte: with
            // minimum -31, value 5 is stored as 36.
            dump.Add((byte)(parameter.Value - parameter.Minimum));
        }
        foreach (IModulationSource row in rows)
        {
            dump.Add((byte)row.Source);
            // Example: amount -20 is stored as 43.
            dump.Add((byte)(row.Amount + AmountLimit));
            dump.Add((byte)row.Quantize);
            dump.Add((byte)row.Destination);
        }
        // 0xF7 closes the dump, as it closes a MIDI system exclusive message.
        dump.Add(0xF7);
        return dump.ToArray();
    }

    /// <summary>
    /// Loads a patch dump made by SerializeToBytes or sent by the synth.
    /// </summary>
    public void LoadFromBytes(byte[] dump)
    {
        // A dump is accepted only with the header signature and exactly DumpLength bytes; anything
        // else throws before any field changes.
        if (!HeaderMatchingReader.HasHeaderSignature(dump) || dump.Length != DumpLength())
        {
            throw new ArgumentException("Not a patch dump.", "dump");
        }
        int position = PatchData.HeaderSignature.Length;
        // position walks the dump in the same order that SerializeToBytes wrote it.
        bankIndex = dump[position++];
        programIndex = dump[position++];
        Rename(ReadName(dump));
        // ReadName reads at a fixed offset, so position has to be moved past the name here.
        position += NameLength;
        foreach (Parameter parameter in panelParameters)
        {
            // Adds the minimum back. Math.Min caps a byte that would pass the maximum: with range
            // 0 to 1, a stored 5 loads as 1.
            parameter.Value = Math.Min(parameter.Maximum, parameter.Minimum + dump[position++]);
        }
        for (int row = 1; row <= RowCount; row++, position += 4)
        {
            // Each row takes four bytes: source, amount plus 63, quantize and destination, so a
            // stored 43 gives amount -20. SetRow also renumbers the rows and updates each row
            // parameter, with no handler called.
            SetRow(row, dump[position], dump[position + 1] - AmountLimit, dump[position + 2], dump[position + 3], null);
        }
    }

    /// <summary>
    /// The name a patch dump is filed under: its program number and its name.
    /// </summary>
    public static string GetFilingName(byte[] dump)
    {
        // The name sits at a fixed offset and the program byte follows the bank byte after the
        // header, so the dump must hold at least the header plus 18 bytes.
        string name = ReadName(dump);
        int program = dump[PatchData.HeaderSignature.Length + 1];
        // Program 7 named Bass gives "007 Bass"; a blank name gives "007".
        return string.IsNullOrEmpty(name) ? program.ToString("D3", CultureInfo.InvariantCulture) : program.ToString("D3", CultureInfo.InvariantCulture) + " " + name;
    }

    private static string ReadName(byte[] dump)
    {
        // Trim drops the spaces that SerializeToBytes padded the name with.
        return Encoding.ASCII.GetString(dump, PatchData.HeaderSignature.Length + 2, NameLength).Trim();
    }

    private static int DumpLength()
    {
        // Header, bank and program bytes, 16 name bytes, one byte per panel parameter, four bytes
        // per row, and the closing F7.
        return PatchData.HeaderSignature.Length + 2 + NameLength + Parameters.Length + RowCount * 4 + 1;
    }

    /// <summary>
    /// One table entry: the key, value range and page of a panel parameter.
    /// </summary>
    private sealed class ParameterInfo
    {
        public ParameterInfo(int key, int minimum, int maximum, ModulationEnums.EnumPages page)
        {
            Key = key;
            Minimum = minimum;
            Maximum = maximum;
            Page = page;
        }

        public int Key { get; private set; }

        public int Minimum { get; private set; }

        public int Maximum { get; private set; }

        public ModulationEnums.EnumPages Page { get; private set; }
    }
}
