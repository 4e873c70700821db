using System;

/// <summary>
/// The synth's enumerations: panel pages, modulation sources and destinations, modulation edit
/// commands and the values of the selector parameters.
/// </summary>
internal static class ModulationEnums
{
    /// <summary>
    /// The matrix dials of a panel page, by their parameter index.
    /// </summary>
    internal enum ControlKind
    {
        Control24 = 24,
        Control25,
        Control26,
        Control27,
        Control28,
        Control29
    }

    /// <summary>
    /// The panel pages (screens) of the synth.
    /// </summary>
    internal enum EnumPages
    {
        MAIN = 32,
        OSCILLATORS = 33,
        FILTER = 34,
        AMPLIFIER = 35,
        CASSETTE = 36,
        ENVELOPE1 = 40,
        ENVELOPE2,
        ENVELOPE3,
        ENVELOPE4,
        ENVELOPE5,
        LFO1 = 48,
        LFO2,
        LFO3,
        LFO4,
        LFO5,
        RAMP1 = 56,
        RAMP2,
        RAMP3,
        TRACK1 = 64,
        TRACK2,
        TRACK3,
        TRACK4
    }

    /// <summary>
    /// The sources a modulation row can take; NONE leaves the row empty.
    /// </summary>
    internal enum EnumModulationSourcesModMatrix
    {
        ENVELOPE1, ENVELOPE2, ENVELOPE3, ENVELOPE4, ENVELOPE5,
        LFO1, LFO2, LFO3, LFO4, LFO5,
        RAMP1, RAMP2, RAMP3,
        TRACK1, TRACK2, TRACK3, TRACK4,
        VELOCITY, RELEASEVELOCITY, PRESSURE, KEYBOARD, PITCHBEND, MODWHEEL,
        PEDAL1, PEDAL2, LEVER1, LEVER2,
        NONE
    }

    /// <summary>
    /// The destinations a modulation row can take: one for each panel page, in the order of
    /// DestinationPages.
    /// </summary>
    internal enum EnumModulationDestinations
    {
        VOLUME, PITCH, CUTOFF, RESONANCE,
        ENVELOPE1, ENVELOPE2, ENVELOPE3, ENVELOPE4, ENVELOPE5,
        LFO1, LFO2, LFO3, LFO4, LFO5,
        RAMP1, RAMP2, RAMP3,
        TRACK1, TRACK2, TRACK3, TRACK4
    }

    /// <summary>
    /// The commands of the synth's modulation edit messages (byte 7).
    /// </summary>
    internal enum EnumModulationEditCommands
    {
        UNKNOWN, MESSAGE, ADDSOURCE, CHANGESOURCE, DELETESOURCE, DIALVALUEAMOUNTOFCHANGE, SETQUANTIZE, SETSIGN, SETUNSIGNEDVALUE, TOGGLEQUANTIZE
    }

    internal enum EnumLFOWaveShapes
    {
        TRIANGLE, UPSAW, DOWNSAW, SQUARE, RANDOM, NOISE, SAMPLE
    }

    internal enum EnumWaveShapes
    {
        PULSE, SAWTOOTH, TRIANGLE, MIXED
    }

    internal enum EnumModes
    {
        NORMAL, RESET, FREERUN, LEGATO
    }

    internal enum EnumRates
    {
        SLOW, MEDIUM, FAST
    }

    internal enum EnumLevels
    {
        LOW, MIDDLE, HIGH
    }

    /// <summary>
    /// The panel page of each destination, in the order of EnumModulationDestinations.
    /// </summary>
    private static readonly EnumPages[] DestinationPages =
    {
        EnumPages.MAIN, EnumPages.OSCILLATORS, EnumPages.FILTER, EnumPages.AMPLIFIER,
        EnumPages.ENVELOPE1, EnumPages.ENVELOPE2, EnumPages.ENVELOPE3, EnumPages.ENVELOPE4, EnumPages.ENVELOPE5,
        EnumPages.LFO1, EnumPages.LFO2, EnumPages.LFO3, EnumPages.LFO4, EnumPages.LFO5,
        EnumPages.RAMP1, EnumPages.RAMP2, EnumPages.RAMP3,
        EnumPages.TRACK1, EnumPages.TRACK2, EnumPages.TRACK3, EnumPages.TRACK4
    };

    /// <summary>
    /// The destination edited on a panel page; a page with none gives the first destination.
    /// </summary>
    public static EnumModulationDestinations GetDestinationForPage(int screenNumber, int screenPage)
    {
        int index = Array.IndexOf(DestinationPages, (EnumPages)screenNumber);
        return (EnumModulationDestinations)Math.Max(index, 0);
    }

    public static EnumModulationDestinations GetModDest(int screenNumber, int screenPage)
    {
        return GetDestinationForPage(screenNumber, screenPage);
    }

    /// <summary>
    /// The panel page that edits a destination.
    /// </summary>
    public static int GetPageForDestination(EnumModulationDestinations destination)
    {
        return (int)DestinationPages[(int)destination];
    }

    public static Type GetPagesType() { return typeof(EnumPages); }

    public static Type GetEnumPagesSource() { return typeof(EnumPages); }

    public static Type GetSourceType() { return typeof(EnumModulationSourcesModMatrix); }

    public static Type GetEnumModulationSourcesSource() { return typeof(EnumModulationSourcesModMatrix); }

    public static Type GetDestinationType() { return typeof(EnumModulationDestinations); }

    public static Type GetDestinationsType() { return typeof(EnumModulationDestinations); }

    public static Type GetEnumModulationDestinationsSource() { return typeof(EnumModulationDestinations); }

    public static Type GetEnumModulationEditCommandsSource() { return typeof(EnumModulationEditCommands); }

    public static Array GetSourceValues() { return Enum.GetValues(typeof(EnumModulationSourcesModMatrix)); }

    public static Array GetDestinationValues() { return Enum.GetValues(typeof(EnumModulationDestinations)); }

    public static Array GetShapeValues() { return Enum.GetValues(typeof(EnumWaveShapes)); }

    public static Array GetModeValues() { return Enum.GetValues(typeof(EnumModes)); }

    public static Array GetRateValues() { return Enum.GetValues(typeof(EnumRates)); }

    public static Array GetLevelValues() { return Enum.GetValues(typeof(EnumLevels)); }

    public static Array GetCurveValues() { return Enum.GetValues(typeof(EnumLFOWaveShapes)); }
}

/// <summary>
/// What changed in a modulation row.
/// </summary>
internal enum UpdateKind
{
    None,
    AmountChanged,
    DepthChanged,
    SourceChanged,
    DestinationChanged,
    Added
}
