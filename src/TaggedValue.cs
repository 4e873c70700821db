/*
 * Pairs a value with the text returned by ToString. Two instances count as equal when their
 * values, cast to int, match, so each value must be a boxed int or the cast throws.
 */
using System;

public sealed class TaggedValue
{
    readonly object value;
    readonly string displayString;

    public TaggedValue(object value, string displayString)
    {
        this.value = value;
        this.displayString = displayString;
    }

    public object GetValue()
    {
        return this.value;
    }

    public override string ToString()
    {
        return this.displayString;
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }

        TaggedValue item = obj as TaggedValue;
        if (item == null)
        {
            return false;
        }

        if (((int)item.value).Equals((int)this.value))
        {
            return true;
        }

        return false;
    }
}
