using System;
using System.Drawing;
using System.Resources;

/// <summary>
/// Display names of enum values, colour shading and disposal helpers.
/// </summary>
public static class EnumNameFormatter
{
    /// <summary>
    /// The resource text for the enum value, or null when the resources have none.
    /// </summary>
    public static string GetDisplayName(Type type, int value, ResourceManager resources)
    {
        string name = Enum.GetName(type, value);
        return name == null || resources == null ? null : resources.GetString(name);
    }

    /// <summary>
    /// The resource text for the enum value, or its member name when the resources have none.
    /// </summary>
    public static string GetEnumValueText(Type type, int value, ResourceManager resources)
    {
        return GetDisplayName(type, value, resources) ?? Enum.GetName(type, value) ?? value.ToString();
    }

    /// <summary>
    /// The colour darkened by the given percentage.
    /// </summary>
    public static Color ColorShade(Color color, int percent)
    {
        float factor = 1f - percent / 100f;
        return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
    }

    /// <summary>
    /// The colour with the given percentage of transparency.
    /// </summary>
    public static Color ColorTransparent(Color color, int percent)
    {
        return Color.FromArgb((int)(color.A * (1f - percent / 100f)), color);
    }

    public static void DisposeResource(IDisposable resource)
    {
        if (resource != null)
        {
            resource.Dispose();
        }
    }
}
