/// <summary>
/// A modulation route. Amount, edit command and source live inside the curve data, at bytes 5, 7
/// and 9.
/// </summary>
internal sealed class ModRoutingParameter : IntParameter
{
  /// <summary>
  /// These are byte indices into Curve. The static group is unrelated to the group constructor
  /// argument, which hides it inside the constructor.
  /// </summary>
  private static readonly int group = 5;
  private static readonly int command = 7;
  private static readonly int source = 9;

  public ModRoutingParameter(string name, int part, int group, int minimum, int maximum, int initialValue, SysExBytes curve, int id) : base(name, part, group, minimum, maximum, initialValue, curve, id, (string) null)
  {
    // Starts clean, unlike PatchSlot, which starts dirty.
    this.SetDirty(false);
  }

  private ModRoutingParameter(IntParameter intParameter)
    : base(intParameter)
  {
  }

  public override object Clone()
  {
    return (object) new ModRoutingParameter((IntParameter) this);
  }

  /// <summary>
  /// Byte 5 is the same byte GetOffset reads, so setting the amount also changes the offset. The
  /// value is truncated to a byte.
  /// </summary>
  public void SetAmount(int amount)
  {
    this.Curve.SetByte(ModRoutingParameter.group, (byte) amount);
  }

  public int GetAmount()
  {
    return (int) this.Curve.GetByte(ModRoutingParameter.group);
  }

  /// <summary>
  /// Only the MESSAGE and CHANGESOURCE commands include the source name. Enum.GetName returns null
  /// for an unnamed value, which formats as empty.
  /// </summary>
  public override string ToString()
  {
    ModulationEnums.EnumModulationSourcesModMatrix modulationSources = (ModulationEnums.EnumModulationSourcesModMatrix) this.Curve.GetByte(ModRoutingParameter.source);
    // The destination comes from part and group, not from any byte of the curve.
    ModulationEnums.EnumModulationDestinations modDest = ModulationEnums.GetModDest(this.GetPart(), this.GetGroup());
    ModulationEnums.EnumModulationEditCommands modulationEditCommands = (ModulationEnums.EnumModulationEditCommands) this.Curve.GetByte(ModRoutingParameter.command);
    return (modulationEditCommands == ModulationEnums.EnumModulationEditCommands.MESSAGE || modulationEditCommands == ModulationEnums.EnumModulationEditCommands.CHANGESOURCE ? string.Format(StringResolver.ResolveString(-1191103471), (object) System.Enum.GetName(ModulationEnums.GetEnumPagesSource(), (object) (ModulationEnums.EnumPages) this.GetPart()), (object) this.GetGroup(), (object) System.Enum.GetName(ModulationEnums.GetEnumModulationEditCommandsSource(), (object) modulationEditCommands), (object) this.GetAmount(), (object) System.Enum.GetName(ModulationEnums.GetEnumModulationSourcesSource(), (object) modulationSources), (object) System.Enum.GetName(ModulationEnums.GetEnumModulationDestinationsSource(), (object) modDest), (object) this.Value, (object) this.Curve.ToString()) : string.Format(StringResolver.ResolveString(-1191103291), (object) System.Enum.GetName(ModulationEnums.GetEnumPagesSource(), (object) (ModulationEnums.EnumPages) this.GetPart()), (object) this.GetGroup(), (object) System.Enum.GetName(ModulationEnums.GetEnumModulationEditCommandsSource(), (object) modulationEditCommands), (object) this.GetAmount(), (object) System.Enum.GetName(ModulationEnums.GetEnumModulationDestinationsSource(), (object) modDest), (object) this.Value, (object) this.Curve.ToString()));
  }
}
