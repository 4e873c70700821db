// Stand-in for the program's hidden resources (images, texts and the resource manager). The
// real resources are not part of this source: images are blank placeholders, texts are their
// key-like names, and the resource manager finds nothing.
using System.Drawing;
using System.Globalization;
using System.Resources;

public static class LocalizedResources
{
    private static readonly ResourceManager resourceManager = new EmptyResourceManager();

    private sealed class EmptyResourceManager : ResourceManager
    {
        public override string GetString(string name, CultureInfo culture) { return null; }

        public override object GetObject(string name, CultureInfo culture) { return null; }
    }

    public static ResourceManager GetResourceManager() { return resourceManager; }

    public static Bitmap ResourceImage01() { return new Bitmap(100, 100); }

    public static string ResourceText001() { return "ResourceText001"; }

    public static string ResourceText225() { return "ResourceText225"; }

    // Three images for each image button (normal, pressed, hover), of the buttons' size.
    private static Image ButtonImage() { return new Bitmap(40, 40); }

    public static Image ResourceImage02 { get { return ButtonImage(); } }
    public static Image ResourceImage03 { get { return ButtonImage(); } }
    public static Image ResourceImage04 { get { return ButtonImage(); } }
    public static Image ResourceImage05 { get { return ButtonImage(); } }
    public static Image ResourceImage06 { get { return ButtonImage(); } }
    public static Image ResourceImage07 { get { return ButtonImage(); } }
    public static Image ResourceImage08 { get { return ButtonImage(); } }
    public static Image ResourceImage09 { get { return ButtonImage(); } }
    public static Image ResourceImage10 { get { return ButtonImage(); } }
    public static Image ResourceImage11 { get { return ButtonImage(); } }
    public static Image ResourceImage12 { get { return ButtonImage(); } }
    public static Image ResourceImage13 { get { return ButtonImage(); } }
    public static Image ResourceImage14 { get { return ButtonImage(); } }
    public static Image ResourceImage15 { get { return ButtonImage(); } }
    public static Image ResourceImage16 { get { return ButtonImage(); } }
    public static Image ResourceImage17 { get { return ButtonImage(); } }
    public static Image ResourceImage18 { get { return ButtonImage(); } }
    public static Image ResourceImage19 { get { return ButtonImage(); } }
    public static Image ResourceImage20 { get { return ButtonImage(); } }
    public static Image ResourceImage21 { get { return ButtonImage(); } }
    public static Image ResourceImage22 { get { return ButtonImage(); } }
    public static Image ResourceImage23 { get { return ButtonImage(); } }
    public static Image ResourceImage24 { get { return ButtonImage(); } }
    public static Image ResourceImage25 { get { return ButtonImage(); } }
}

/// <summary>
/// Stand-in for the program's string resources: each text is its key-like name.
/// </summary>
public static class Resources
{
    public static string DataImportProgressTitle { get { return "DataImportProgressTitle"; } }
    public static string ErrorCaption { get { return "ErrorCaption"; } }
    public static string InformationCaption { get { return "InformationCaption"; } }
    public static string ModeSelectBinaryDirectoryForImport { get { return "ModeSelectBinaryDirectoryForImport"; } }
}
