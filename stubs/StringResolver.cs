// Stand-in for the program's hidden-string table. The real table is not part of this source; each
// key resolves to its own decimal text, which is unique per key and never the hidden text.
using System.Globalization;

public static class StringResolver
{
    public static string ResolveString(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
