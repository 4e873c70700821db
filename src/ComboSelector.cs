using System;
using System.Resources;
using System.Windows.Forms;

/// <summary>
/// A drop-down list of enum values, each shown by its display name; Value is the selected enum
/// value as an int.
/// </summary>
public class ComboSelector : ComboBox, IRadioSource
{
    private Type enumType;
    private int value;

    public int Minimum { get; set; }

    public int Maximum { get; set; }

    public int Step { get; set; }

    public int Divisor { get; set; }

    /// <summary>
    /// A value with no item in the list is kept and selected once the list holds it.
    /// </summary>
    public int Value
    {
        get
        {
            TaggedValue item = SelectedItem as TaggedValue;
            return item == null ? value : Convert.ToInt32(item.GetValue());
        }
        set
        {
            this.value = value;
            SelectValue();
        }
    }

    /// <summary>
    /// The enum type of the items, or null before the list was filled.
    /// </summary>
    public Type GetEnumType()
    {
        return enumType;
    }

    /// <summary>
    /// Fills the list with every value of the enum type.
    /// </summary>
    public void LoadEnumItems(Type type, ResourceManager resources)
    {
        if (type != null)
        {
            Populate(Enum.GetValues(type), resources);
        }
    }

    /// <summary>
    /// Fills the list with the given enum values and selects the current value again.
    /// </summary>
    public void Populate(Array values, ResourceManager resources)
    {
        int current = Value;
        Items.Clear();
        foreach (object item in values)
        {
            enumType = item.GetType();
            string text = EnumNameFormatter.GetDisplayName(enumType, Convert.ToInt32(item), resources);
            Items.Add(new TaggedValue(Convert.ToInt32(item), text ?? Enum.GetName(enumType, item)));
        }
        value = current;
        SelectValue();
    }

    private void SelectValue()
    {
        int index = Items.IndexOf(new TaggedValue(value, null));
        if (index >= 0)
        {
            SelectedIndex = index;
        }
    }
}
