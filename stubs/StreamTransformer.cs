// Stand-in for the extraction of data hidden in the licence image. It extracts nothing, so every
// licence check that relies on it keeps failing as it does without a licence.
using System.Drawing;
using System.IO;

public static class StreamTransformer
{
    public static void Transform(Bitmap image, Stream key, ref Stream output)
    {
    }

    public static void Write(Bitmap image, Stream key, ref Stream output)
    {
        Transform(image, key, ref output);
    }

    public static void ExtractResourceFromImage(Bitmap image, Stream key, ref Stream output)
    {
        Transform(image, key, ref output);
    }
}
