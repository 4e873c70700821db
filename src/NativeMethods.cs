using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// The user32 calls the controls make.
/// </summary>
internal static class NativeMethods
{
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr handle, int message, uint wParam, int lParam);

    /// <summary>
    /// The window of the program's active form, or none.
    /// </summary>
    public static IntPtr GetOwnerWindow()
    {
        Form form = Form.ActiveForm;
        return form == null ? IntPtr.Zero : form.Handle;
    }
}
