// Stand-in for the byte mappings that decode the licence install dialog's hidden texts. The real
// mappings are not part of this source: each byte is returned as it is, so nothing is decoded.
internal sealed partial class CopyFileDialog
{
    private sealed partial class ShiftKeyA
    {
        public byte Unshift(byte value)
        {
            return value;
        }
    }

    private sealed partial class ShiftKeyB
    {
        public byte Unshift(byte value)
        {
            return value;
        }
    }

    private sealed partial class ShiftKeyC
    {
        public byte Unshift(byte value)
        {
            return value;
        }
    }
}
