/*
 * Three form handlers each run the same file check before opening a file or folder dialog and
 * handing the chosen path to the SynthMatrixController. The check reads a file under the common
 * application data folder and confirms that its last 32 bytes are the SHA-256 hash of the rest. It
 * then decodes an image from the hashed part, passes that bitmap and a one-letter key to
 * StreamTransformer.Write, and tests three character rules on the text that comes back. Each
 * failed check throws a LoadException with an empty message, so no dialog appears. From the
 * controller calls, only AppException is caught and shown to the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

internal sealed partial class ConfigForm : FormBase {
    /// <summary>
    /// Gates a save dialog on the file check, then asks the controller to start a transfer into the
    /// chosen file. The whole check runs again on every click, before the dialog opens.
    /// </summary>
    private void ReceiveBankToFile(object sender, EventArgs e) {
        byte[] message, pk2;
        try {
            // The file name comes from this byte table: 32 is subtracted from each byte, the
            // result is read as ASCII, and the name is joined to Application.CommonAppDataPath.
            message = new byte[] {
                0xF0, 0xE0, 0xD8, 0xDE, 0xE4, 0xCA, 0xE4, 0x5C, 0xD8, 0xD2, 0xC6
            };
            pk2 = FileLoader.LoadBytes(
                Path.Combine(
                    Application.CommonAppDataPath, Encoding.ASCII.GetString(message.Select(b => (Byte)(b - 32)).ToArray())
                )
            );
        } catch {
            // Any failure to build the path or read the file, of whatever type, becomes a
            // LoadException with an empty message, so the original cause is not kept.
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        // DaysInMonth(2001, 12) is 31, so base2Length is 32, the size of a SHA-256 hash. A file
        // shorter than 32 bytes makes the start index negative, and Array.Copy throws outside any
        // try block.
        int base2Length = DateTime.DaysInMonth(2001, 12) + 1;
        byte[] base2 = new byte[base2Length];
        Array.Copy(pk2, pk2.Length - base2Length, base2, 0, base2Length);

        // base0 is everything before the trailing hash. For a 1000-byte file, base2 holds bytes
        // 968 to 999 and base0 holds bytes 0 to 967.
        byte[] base0 = new byte[pk2.Length - base2Length];
        Array.Copy(pk2, 0, base0, 0, base0.Length);

        byte[] hash2 = null;
        using (SHA256Managed sha256 = new SHA256Managed()) {
            hash2 = sha256.ComputeHash(base0);
            sha256.Clear();
        }

        // When HashVerifier.CompareByteArrays reports that the computed hash differs from the
        // stored one, the handler stops here.
        if (!HashVerifier.CompareByteArrays(hash2, base2)) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        byte[] img = new byte[4];
        Array.Copy(base0, img, 4);

        // The first four bytes of base0 are a length N, read by BitConverter in the machine's byte
        // order. The N bytes after them are skipped, and the rest is image data. Continuing the
        // example, N = 100 gives pooz as bytes 104 to 967, which is 864 bytes. A negative or
        // oversized N makes the array size or copy range invalid and throws an exception that is
        // not caught here.
        int data1Length = BitConverter.ToInt32(img, 0);
        int poozLength = base0.Length - data1Length - 4;
        byte[] pooz = new byte[poozLength];
        Array.Copy(base0, 4 + data1Length, pooz, 0, poozLength);

        Bitmap blob0 = null;
        // Image.FromStream must recognise the bytes, and the result must be a Bitmap. A decode
        // failure or a failed cast both become LoadException.
        try {
            using (MemoryStream ms = new MemoryStream(pooz)) {
                blob0 = (Bitmap)Image.FromStream(ms);
                ms.Close();
            }
        } catch (Exception) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        string[] keys2 = new string[] {
            "l", "f", "f", "i", "o", "o", "f", "o", "f", "m", "o", "g", "f", "g", "o", "f", "g", 
            "i", "m", "o", "g", "l", "m", "m", "i", "g", "p", "o", "f", "i", "l", "g", "f", "p", 
            "p", "i", "i", "o", "g", "l", "i", "f", "m", "f", "p", "m", "i", "g", "m", "m"
        };
        // The key is picked by growing a value by 37 percent per step from 3 until its floor
        // passes a random bound from 25 to 48. The index used is the floor from the step before.
        // The floors run 4, 5, 7, 10, 14, 19, 27, 37, 51, so pos ends at 19, 27 or 37, and keys2
        // holds "o" at each of those. For example, a bound of 30 stops at 37 with pos 27.
        DateTime now = DateTime.Now;
        Random sbox11 = new Random((int)now.Ticks);
        int randomNumber = sbox11.Next(25, 49);
        int iterations0 = 3;
        double max = 0.37;
        double lastClipTime = iterations0;
        bool isScrollable = false;
        int pos = 0;

        string key = null;
        while (!isScrollable) {
            lastClipTime += max * lastClipTime; 
            int curClipTime = (int)System.Math.Floor(lastClipTime);
            if (curClipTime > randomNumber) {
                key = keys2[pos];
                isScrollable = true;
                              
            }
            else
            {
                pos = curClipTime;                                                  
            }
        }

        string[] iv = new string[] {
            "l", "f", "f", "i", "o", "o", "f", "o", "f", "m", "o", "g", "f", "g", "o", "f", "g", 
            "i", "m", "o", "g", "l", "m", "m", "i", "g", "p", "o", "f", "i", "l", "g", "f", "p", 
            "p", "i", "i", "o", "g", "l", "i", "f", "m", "f", "p", "m", "i", "g", "m", "m"
        };
        now = DateTime.Now;
        sbox11 = new Random((int)now.Ticks);
        randomNumber = sbox11.Next(25, 49);
        iterations0 = 9;
        max = 0.23;
        lastClipTime = iterations0;
        isScrollable = false;
        pos = 0;

        string data = null;
        while (!isScrollable) {
            lastClipTime += max * lastClipTime;
            int curClipTime = (int)System.Math.Floor(lastClipTime);
            if (curClipTime > randomNumber) {
                data = iv[pos];
                isScrollable = true;              
            }
            else
            {
                pos = curClipTime;                                                  
            }
        }

        // The key's UTF-16 bytes become the input stream. StreamTransformer.Write receives the
        // bitmap and that stream and writes into output, which it may replace because output is
        // passed by ref. The result is rewound and read back as UTF-16 text.
        byte[] keys = UnicodeEncoding.Unicode.GetBytes(key);
        try {
            using (MemoryStream ms = new MemoryStream(keys)) {
                Stream output = new MemoryStream();
                StreamTransformer.Write(blob0, ms, ref output);
                output.Seek(0, SeekOrigin.Begin);
                using (StreamReader sr = new StreamReader(output, Encoding.Unicode)) {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
        } catch (Exception) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        // The text must pass three rules. First, the code of character 16 equals 31 plus the code
        // of character 29 divided by 5 with integer division. Second, character 8 is 32 below
        // character 6. Third, character 0 is 's', the first letter of "string". For example, if
        // character 29 has code 100, character 16 must have code 51. Text shorter than 30
        // characters throws IndexOutOfRangeException here instead.
        if (Convert.ToInt32(data[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(data[29]) / 5
          || data[8] != data[6] - 32 || data[0] != typeof(string).Name.ToLower()[0]) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }
        // The dialog opens only after every check passes. Cancelling it ends the handler without a
        // transfer.
        using (SaveFileDialog dialog = new SaveFileDialog()) {
            dialog.Filter = FileNameHelper.FileFilter;

            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK) {
                // The controller is cast to SynthMatrixController, so another controller type
                // throws InvalidCastException. Only AppException from StartFileTransfer is caught;
                // its message is shown under the error caption and the handler returns.
                SynthMatrixController controller = (SynthMatrixController)this.GetController();
                try {
                    controller.StartFileTransfer(dialog.FileName);
                } catch (AppException error) {
                    MessageBox.Show(error.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Runs the same check as ReceiveBankToFile, then opens a file dialog and sends the chosen file
    /// through the controller while a progress dialog is shown.
    /// </summary>
    private void SendSysexFile(object sender, EventArgs e) {
        byte[] message, pk2;
        try {
            // Here 32 is added to each name byte instead of subtracted. A sum past 255 wraps,
            // because the byte cast keeps only the low eight bits.
            message = new byte[] {
                0xF0, 0xE0, 0xD8, 0xDE, 0xE4, 0xCA, 0xE4, 0x5C, 0xD8, 0xD2, 0xC6
            };
            pk2 = FileLoader.LoadBytes(
                Path.Combine(
                    Application.CommonAppDataPath, Encoding.ASCII.GetString(message.Select(b => (Byte)(b + 32)).ToArray())
                )
            );
        } catch {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        // As above, 32 trailing hash bytes are split from the hashed part, and a file shorter than
        // 32 bytes throws here.
        int base2Length = DateTime.DaysInMonth(2001, 12) + 1;
        byte[] base2 = new byte[base2Length];
        Array.Copy(pk2, pk2.Length - base2Length, base2, 0, base2Length);

        byte[] base0 = new byte[pk2.Length - base2Length];
        Array.Copy(pk2, 0, base0, 0, base0.Length);

        byte[] hash2 = null;
        using (SHA256Managed sha256 = new SHA256Managed()) {
            hash2 = sha256.ComputeHash(base0);
            sha256.Clear();
        }

        if (!HashVerifier.CompareByteArrays(hash2, base2)) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        byte[] img = new byte[4];
        Array.Copy(base0, img, 4);

        // The same length prefix sets where the image bytes start inside base0.
        int data1Length = BitConverter.ToInt32(img, 0);
        int poozLength = base0.Length - data1Length - 4;
        byte[] pooz = new byte[poozLength];
        Array.Copy(base0, 4 + data1Length, pooz, 0, poozLength);

        Bitmap blob0 = null;
        try {
            using (MemoryStream ms = new MemoryStream(pooz)) {
                blob0 = (Bitmap)Image.FromStream(ms);
                ms.Close();
            }
        } catch (Exception) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        string[] keys2 = new string[] {
            "l", "f", "f", "i", "o", "o", "f", "o", "f", "m", "o", "g", "f", "g", "o", "f", "g", 
            "i", "m", "o", "g", "l", "m", "m", "i", "g", "p", "o", "f", "i", "l", "g", "f", "p", 
            "p", "i", "i", "o", "g", "l", "i", "f", "m", "f", "p", "m", "i", "g", "m", "m"
        };
        // The same trace as in ReceiveBankToFile applies, so the key is "o" whatever bound is
        // drawn.
        DateTime now = DateTime.Now;
        Random sbox11 = new Random((int)now.Ticks);
        int randomNumber = sbox11.Next(25, 49);
        int iterations0 = 3;
        double max = 0.37;
        double lastClipTime = iterations0;
        bool isScrollable = false;
        int pos = 0;

        string key = null;
        while (!isScrollable) {
            lastClipTime += max * lastClipTime; 
            int curClipTime = (int)System.Math.Floor(lastClipTime);
            if (curClipTime > randomNumber) {
                key = keys2[pos];
                isScrollable = true;
                              
            }
            else
            {
                pos = curClipTime;                                                  
            }
        }

        string[] iv = new string[] {
            "l", "f", "f", "i", "o", "o", "f", "o", "f", "m", "o", "g", "f", "g", "o", "f", "g", 
            "i", "m", "o", "g", "l", "m", "m", "i", "g", "p", "o", "f", "i", "l", "g", "f", "p", 
            "p", "i", "i", "o", "g", "l", "i", "f", "m", "f", "p", "m", "i", "g", "m", "m"
        };
        now = DateTime.Now;
        sbox11 = new Random((int)now.Ticks);
        randomNumber = sbox11.Next(25, 49);
        iterations0 = 9;
        max = 0.23;
        lastClipTime = iterations0;
        isScrollable = false;
        pos = 0;

        string data = null;
        while (!isScrollable) {
            lastClipTime += max * lastClipTime;
            int curClipTime = (int)System.Math.Floor(lastClipTime);
            if (curClipTime > randomNumber) {
                data = iv[pos];
                isScrollable = true;              
            }
            else
            {
                pos = curClipTime;                                                  
            }
        }

        byte[] keys = UnicodeEncoding.Unicode.GetBytes(key);
        try {
            using (MemoryStream ms = new MemoryStream(keys)) {
                Stream output = new MemoryStream();
                // The bitmap and the key stream go to StreamTransformer.Write. Its output is read
                // back as UTF-16 text for the character rules below.
                StreamTransformer.Write(blob0, ms, ref output);
                output.Seek(0, SeekOrigin.Begin);
                using (StreamReader sr = new StreamReader(output, Encoding.Unicode)) {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
        } catch (Exception) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        // These are the same three rules on the decoded text, with the same 30-character minimum.
        if (Convert.ToInt32(data[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(data[29]) / 5
         || data[8] != data[6] - 32 || data[0] != typeof(string).Name.ToLower()[0]) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }
        using (OpenFileDialog dialog = new OpenFileDialog()) {
            dialog.Filter = FileNameHelper.FileFilter;

            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK) {
                // progressDialog stays null until CreateProgressControl returns, so the catch
                // calls DestroyProgressControl only if a dialog was created.
                DataImportProgress progressDialog = null;
                try {
                    progressDialog = ProgressDialogs.CreateProgressControl(this);
                    progressDialog.Show(this);
                    progressDialog.Text = Resources.DataImportProgressTitle;

                    SynthMatrixController controller = (SynthMatrixController)this.GetController();
                    // The dialog's Progress member is passed to SendFileWithProgress. On success,
                    // the dialog is destroyed as soon as the send returns.
                    controller.SendFileWithProgress(dialog.FileName, progressDialog.Progress);
                    ProgressDialogs.DestroyProgressControl();

                } catch (AppException error) {
                    if (progressDialog != null) {
                        ProgressDialogs.DestroyProgressControl();
                    }
                    // AppException messages here use the import progress title as the message box
                    // caption.
                    MessageBox.Show(error.Message, Resources.DataImportProgressTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Runs the same check as the other handlers, with name bytes shifted up by 32 as in
    /// SendSysexFile. A folder browser then picks the directory handed to StartDirectoryTransfer.
    /// </summary>
    private void ReceiveBankToFolder(object sender, EventArgs e) {
        byte[] message, pk2;
        try {
            message = new byte[] {
                0xF0, 0xE0, 0xD8, 0xDE, 0xE4, 0xCA, 0xE4, 0x5C, 0xD8, 0xD2, 0xC6
            };
            pk2 = FileLoader.LoadBytes(
                Path.Combine(
                    Application.CommonAppDataPath, Encoding.ASCII.GetString(message.Select(b => (Byte)(b + 32)).ToArray())
                )
            );
        } catch {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        // The 32-byte hash tail is split off as before, and a file shorter than 32 bytes throws
        // here.
        int base2Length = DateTime.DaysInMonth(2001, 12) + 1;
        byte[] base2 = new byte[base2Length];
        Array.Copy(pk2, pk2.Length - base2Length, base2, 0, base2Length);

        byte[] base0 = new byte[pk2.Length - base2Length];
        Array.Copy(pk2, 0, base0, 0, base0.Length);

        byte[] hash2 = null;
        using (SHA256Managed sha256 = new SHA256Managed()) {
            hash2 = sha256.ComputeHash(base0);
            sha256.Clear();
        }

        if (!HashVerifier.CompareByteArrays(hash2, base2)) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        byte[] img = new byte[4];
        Array.Copy(base0, img, 4);

        // The four-byte length prefix again marks where the image bytes begin.
        int data1Length = BitConverter.ToInt32(img, 0);
        int poozLength = base0.Length - data1Length - 4;
        byte[] pooz = new byte[poozLength];
        Array.Copy(base0, 4 + data1Length, pooz, 0, poozLength);

        Bitmap blob0 = null;
        try {
            using (MemoryStream ms = new MemoryStream(pooz)) {
                blob0 = (Bitmap)Image.FromStream(ms);
                ms.Close();
            }
        } catch (Exception) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        string[] keys2 = new string[] {
            "l", "f", "f", "i", "o", "o", "f", "o", "f", "m", "o", "g", "f", "g", "o", "f", "g", 
            "i", "m", "o", "g", "l", "m", "m", "i", "g", "p", "o", "f", "i", "l", "g", "f", "p", 
            "p", "i", "i", "o", "g", "l", "i", "f", "m", "f", "p", "m", "i", "g", "m", "m"
        };
        // The growth trace is the same as in the other handlers, giving key "o" for any bound from
        // 25 to 48.
        DateTime now = DateTime.Now;
        Random sbox11 = new Random((int)now.Ticks);
        int randomNumber = sbox11.Next(25, 49);
        int iterations0 = 3;
        double max = 0.37;
        double lastClipTime = iterations0;
        bool isScrollable = false;
        int pos = 0;

        string key = null;
        while (!isScrollable) {
            lastClipTime += max * lastClipTime; 
            int curClipTime = (int)System.Math.Floor(lastClipTime);
            if (curClipTime > randomNumber) {
                key = keys2[pos];
                isScrollable = true;
                              
            }
            else
            {
                pos = curClipTime;                                                  
            }
        }

        string[] iv = new string[] {
            "l", "f", "f", "i", "o", "o", "f", "o", "f", "m", "o", "g", "f", "g", "o", "f", "g", 
            "i", "m", "o", "g", "l", "m", "m", "i", "g", "p", "o", "f", "i", "l", "g", "f", "p", 
            "p", "i", "i", "o", "g", "l", "i", "f", "m", "f", "p", "m", "i", "g", "m", "m"
        };
        now = DateTime.Now;
        sbox11 = new Random((int)now.Ticks);
        randomNumber = sbox11.Next(25, 49);
        iterations0 = 9;
        max = 0.23;
        lastClipTime = iterations0;
        isScrollable = false;
        pos = 0;

        string data = null;
        while (!isScrollable) {
            lastClipTime += max * lastClipTime;
            int curClipTime = (int)System.Math.Floor(lastClipTime);
            if (curClipTime > randomNumber) {
                data = iv[pos];
                isScrollable = true;              
            }
            else
            {
                pos = curClipTime;                                                  
            }
        }

        byte[] keys = UnicodeEncoding.Unicode.GetBytes(key);
        try {
            using (MemoryStream ms = new MemoryStream(keys)) {
                Stream output = new MemoryStream();
                StreamTransformer.Write(blob0, ms, ref output);
                output.Seek(0, SeekOrigin.Begin);
                using (StreamReader sr = new StreamReader(output, Encoding.Unicode)) {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
        } catch (Exception) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }

        // The same three character rules apply, and text shorter than 30 characters throws an
        // index exception.
        if (Convert.ToInt32(data[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(data[29]) / 5
         || data[8] != data[6] - 32 || data[0] != typeof(string).Name.ToLower()[0]) {
            string errorMessage = String.Empty;
            throw new LoadException(errorMessage);
        }
        using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
            // The browser offers a button for creating a new folder, so the selected path may be a
            // folder made in the dialog.
            dialog.ShowNewFolderButton = true;
            dialog.Description = Resources.ModeSelectBinaryDirectoryForImport;

            if (dialog.ShowDialog() == DialogResult.OK) {
                SynthMatrixController controller = (SynthMatrixController)this.GetController();
                try {
                    controller.StartDirectoryTransfer(dialog.SelectedPath);
                } catch (AppException error) {
                    // This message box is owned by the form and uses the information caption with
                    // the hand icon. Only AppException from StartDirectoryTransfer reaches it.
                    MessageBox.Show(this, error.Message, Resources.InformationCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
        }
    }
}
