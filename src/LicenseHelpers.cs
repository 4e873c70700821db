/*
 * Reads a file's raw bytes and compares two byte arrays for equality. Every FileLoader method
 * returns File.ReadAllBytes of the path unchanged, and every HashVerifier method hands its
 * arguments to Matches, so the methods within each class give the same results.
 */
using System.IO;
using System.Linq;

/// <summary>
/// Reads the licence file that the licence checks verify.
/// </summary>
public static class FileLoader
{
    public static byte[] ReadFile(string path)
    {
        // A missing or unreadable file is reported by the exception File.ReadAllBytes throws, not
        // by a null result.
        return File.ReadAllBytes(path);
    }

    public static byte[] DecriptBytes(string path)
    {
        return ReadFile(path);
    }

    public static byte[] DecryptStreamToByteArray(string path)
    {
        return ReadFile(path);
    }

    public static byte[] LoadBytes(string path)
    {
        return ReadFile(path);
    }

    public static byte[] LoadEncodedFileContents(string path)
    {
        return ReadFile(path);
    }
}

/// <summary>
/// Compares a computed hash with the one stored in the licence file.
/// </summary>
public static class HashVerifier
{
    public static bool Matches(byte[] first, byte[] second)
    {
        // A null on either side, even both, gives false; otherwise SequenceEqual needs equal
        // lengths and equal bytes in order, so a 31-byte and a 32-byte array never match.
        return first != null && second != null && first.SequenceEqual(second);
    }

    public static bool AreEqual(byte[] first, byte[] second)
    {
        return Matches(first, second);
    }

    public static bool ByteArrayCompare(byte[] first, byte[] second)
    {
        return Matches(first, second);
    }

    public static bool CompareByteArrays(byte[] first, byte[] second)
    {
        return Matches(first, second);
    }

    public static bool TestArraysEqual(byte[] first, byte[] second)
    {
        return Matches(first, second);
    }
}
