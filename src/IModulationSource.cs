/// <summary>
/// One row of the modulation matrix: a source modulating a destination by a signed amount,
/// optionally quantized. Number counts the row among the rows of its destination.
/// </summary>
internal class IModulationSource
{
    /// <summary>
    /// The quantize setting of a row that has just been added.
    /// </summary>
    public static readonly int DefaultQuantize = 0;

    public IModulationSource()
    {
        Source = ModulationEnums.EnumModulationSourcesModMatrix.NONE;
    }

    public ModulationEnums.EnumModulationSourcesModMatrix Source { get; internal set; }

    public ModulationEnums.EnumModulationDestinations Destination { get; internal set; }

    public int Amount { get; internal set; }

    public int Quantize { get; internal set; }

    public int Number { get; internal set; }
}
