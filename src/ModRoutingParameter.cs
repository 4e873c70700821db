/// <summary>
/// Modulation-matrix routing entry whose data lives in bytes of the inherited Curve message: amount
/// at byte 5, edit command at byte 7 and source at byte 9. The destination is derived from screen
/// number and page. It starts clean rather than marked for sending, and ToString renders all of
/// these fields for display.
/// </summary>
internal sealed class ModRoutingParameter : IntParameter
{
  /// <summary>
  /// These are byte indices into Curve.
  /// </summary>
  private static readonly int amountIndex = 5;
  private static readonly int commandIndex = 7;
  /// <summary>
  /// Byte 9 is also where IntParameter.UpdateMessage writes Value, so a value update overwrites the
  /// source byte.
  /// </summary>
  private static readonly int sourceIndex = 9;

  public ModRoutingParameter(string name, int screenNumber, int screenPage, int minimum, int maximum, int initialValue, SysExBytes curve, int id) : base(name, screenNumber, screenPage, minimum, maximum, initialValue, curve, id, null)
  {
    // Clears the flag so a freshly built entry is not treated as a pending change.
    this.SetDirty(false);
  }

  /// <summary>
  /// Used by Clone. The base copy constructor carries over screen number and page.
  /// </summary>
  private ModRoutingParameter(IntParameter intParameter)
    : base(intParameter)
  {
  }

  public override object Clone()
  {
    return new ModRoutingParameter(this);
  }

  public void SetAmount(int amount)
  {
    // The cast keeps only the low 8 bits, so 256 stores 0 and -1 stores 255.
    this.Curve.SetByte(ModRoutingParameter.amountIndex, (byte) amount);
  }

  public int GetAmount()
  {
    return this.Curve.GetByte(ModRoutingParameter.amountIndex);
  }

  public override string ToString()
  {
    ModulationEnums.EnumModulationSourcesModMatrix modulationSources = (ModulationEnums.EnumModulationSourcesModMatrix) this.Curve.GetByte(ModRoutingParameter.sourceIndex);
    // The destination comes from screen number and page, not from any byte of the curve.
    ModulationEnums.EnumModulationDestinations modDest = ModulationEnums.GetModDest(this.GetScreenNumber(), this.GetScreenPage());
    ModulationEnums.EnumModulationEditCommands modulationEditCommands = (ModulationEnums.EnumModulationEditCommands) this.Curve.GetByte(ModRoutingParameter.commandIndex);
    // MESSAGE and CHANGESOURCE use the format that includes the source name, and other commands
    // use one without it. Enum.GetName gives null for undefined byte values, which string.Format
    // prints as empty.
    return (modulationEditCommands == ModulationEnums.EnumModulationEditCommands.MESSAGE || modulationEditCommands == ModulationEnums.EnumModulationEditCommands.CHANGESOURCE ? string.Format(StringResolver.ResolveString(-1191103471), System.Enum.GetName(ModulationEnums.GetEnumPagesSource(), (ModulationEnums.EnumPages) this.GetScreenNumber()), this.GetScreenPage(), System.Enum.GetName(ModulationEnums.GetEnumModulationEditCommandsSource(), modulationEditCommands), this.GetAmount(), System.Enum.GetName(ModulationEnums.GetEnumModulationSourcesSource(), modulationSources), System.Enum.GetName(ModulationEnums.GetEnumModulationDestinationsSource(), modDest), this.Value, this.Curve.ToString()) : string.Format(StringResolver.ResolveString(-1191103291), System.Enum.GetName(ModulationEnums.GetEnumPagesSource(), (ModulationEnums.EnumPages) this.GetScreenNumber()), this.GetScreenPage(), System.Enum.GetName(ModulationEnums.GetEnumModulationEditCommandsSource(), modulationEditCommands), this.GetAmount(), System.Enum.GetName(ModulationEnums.GetEnumModulationDestinationsSource(), modDest), this.Value, this.Curve.ToString()));
  }
}
