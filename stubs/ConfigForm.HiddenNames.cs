// Stand-in for the byte mappings that decode the main window's hidden file names. The real
// mappings are not part of this source: each byte is returned as it is, so nothing is decoded.
internal sealed partial class ConfigForm
{
    private static byte DecodeNameByte(byte value)
    {
        return value;
    }

    private byte EncodeNameByte(byte value)
    {
        return value;
    }

    private sealed class ByteMapper
    {
        public int Offset;

        public byte Map(byte value)
        {
            return value;
        }
    }
}
