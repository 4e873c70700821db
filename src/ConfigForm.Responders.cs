/*
 * Handles the configuration window's timer tick and its toolbar buttons, passing program changes,
 * randomising, opening and saving to the SynthMatrixController returned by GetController.
 * OnRefreshTick and LoadDocument run the same licence-image check. Each reads and decrypts a file
 * under the common application data folder and checks the SHA-256 hash stored at its end. It then
 * decodes the bitmap inside, reads text out of it with a tag chosen from SplashTags, and throws
 * LoadException unless that text passes three character rules. The tick handler also repaints the
 * status line and fades the activity lights.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Dordarix.MidiController.Service;

internal sealed partial class ConfigForm : FormBase
{

    #region Responders.

    /// <summary>
    /// Runs on each refreshTimer tick. It counts down backgroundFlags while a background image is
    /// shown, then runs the licence check once, and on every tick updates the status line and the
    /// activity light segments.
    /// </summary>
    private void OnRefreshTick(Object sender, EventArgs e)
    {
        // The timer is stopped while the tick's work runs and restarted at the end, so a slow tick
        // cannot overlap the next one.
        refreshTimer.Stop();
        if (backgroundImage != null)
        {
            // backgroundFlags is a countdown in the timer's units. For example, 3000 with an
            // Interval of 100 runs out after 30 ticks.
            backgroundFlags -= refreshTimer.Interval;
            if (backgroundFlags <= 0)
            {
                backgroundFlags = 0;
                // Clearing the image makes this branch run only once, because later ticks find
                // backgroundImage null and skip it.
                backgroundImage = null;
                Invalidate();
                Byte[] information;
                try
                {
                    information = new Byte[] { 240, 224, 216, 222, 228, 202, 228, 92, 216, 210, 198 };
                    // Any failure to find, read or decrypt the file becomes a LoadException with
                    // an empty message.
                    information = FileLoader.DecriptBytes(Path.Combine(Application.CommonAppDataPath, Encoding.ASCII.GetString(information.Select(x => (Byte)(x - 105)).ToArray())));
                }
                catch
                {
                    String message = String.Empty;
                    throw new LoadException(message);
                }
                // 31 + 1 = 32, the length of a SHA-256 digest. The decrypted data is laid out as
                // payload followed by a 32-byte hash of that payload, so it must hold at least 32
                // bytes.
                Int32 hashLength = DateTime.DaysInMonth(2001, 12) + 1;
                Byte[] storedHash = new Byte[hashLength];
                Array.Copy(information, information.Length - hashLength, storedHash, 0, hashLength);
                Byte[] payload = new Byte[information.Length - hashLength];
                Array.Copy(information, 0, payload, 0, payload.Length);
                Byte[] computedHash = null;
                using (SHA256Managed sHA256Managed = new SHA256Managed())
                {
                    computedHash = sHA256Managed.ComputeHash(payload);
                    sHA256Managed.Clear();
                }
                // The image is used only if the recomputed hash matches the stored one.
                if (!HashVerifier.TestArraysEqual(computedHash, storedHash))
                {
                    String message = String.Empty;
                    throw new LoadException(message);
                }
                Byte[] headerLengthBytes = new Byte[4];
                Array.Copy(payload, headerLengthBytes, 4);
                // The payload starts with a 4-byte length read in machine byte order, then a
                // header of that length, then the image. For example, a 1,000-byte payload with a
                // header length of 20 gives 1000 - 20 - 4 = 976 image bytes.
                Int32 headerLength = BitConverter.ToInt32(headerLengthBytes, 0);
                Int32 imageLength = payload.Length - headerLength - 4;
                Byte[] imageBytes = new Byte[imageLength];
                Array.Copy(payload, 4 + headerLength, imageBytes, 0, imageLength);
                MemoryStream image = null;
                Bitmap bitmap;
                try
                {
                    using (image = new MemoryStream(imageBytes))
                    {
                        bitmap = (Bitmap)Bitmap.FromStream(image);
                        image.Close();
                    }
                }
                catch (Exception)
                {
                    String message = String.Empty;
                    throw new LoadException(message);
                }
                finally
                {
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
                // The tag index comes from a geometric walk. The value starts at 3 and grows by
                // 37% per step, giving floors 4, 5, 7, 10, 14, 19, 27, 37, 51. The walk stops at
                // the first floor above a random limit and keeps the floor before it.
                String[] splashTags = SplashTags();
                // The seed is the clock's tick count truncated to 32 bits, so the chosen tag
                // varies between runs.
                Random random = new Random((Int32)DateTime.Now.Ticks);
                Int32 limit = random.Next(25, 49);
                Double growth = 0.37;
                Double value = 3;
                Boolean found = false;
                Int32 position = 0;
                String splashTag = null;
                while (!found)
                {
                    value += growth * value;
                    Int32 step = (Int32)Math.Floor(value);
                    if (step > limit)
                    {
                        splashTag = splashTags[position];
                        found = true;
                    }
                    else
                    {
                        position = step;
                    }
                }

                // The tag is passed as UTF-16 bytes together with the bitmap to
                // StreamTransformer.Transform, and the stream it writes is read back as UTF-16
                // text.
                Byte[] inscriptionBytes = Encoding.Unicode.GetBytes(splashTag);
                String inscriptionText;
                try
                {
                    using (MemoryStream inscriptionSource = new MemoryStream(inscriptionBytes))
                    {
                        Stream inscription = new MemoryStream();
                        StreamTransformer.Transform(bitmap, inscriptionSource, ref inscription);
                        inscription.Seek(0, SeekOrigin.Begin);
                        using (StreamReader reader = new StreamReader(inscription, Encoding.Unicode))
                        {
                            inscriptionText = reader.ReadToEnd();
                            reader.Close();
                        }
                    }
                }
                catch (Exception)
                {
                    String message = String.Empty;
                    throw new LoadException(message);
                }
                // Character codes are compared with integer division. If character 29 is 'A' (65),
                // then 65 / 5 = 13, so character 16 must be 31 + 13 = 44, a comma. If character 6
                // is 'e' (101), then character 8 must be 'E' (69).
                if (Convert.ToInt32(inscriptionText[16]) !=
                    DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(inscriptionText[29]) / 5 ||
                    inscriptionText[8] != inscriptionText[6] - 32 ||
                    inscriptionText[0] != typeof(String).Name.ToLower()[0])
                {
                    String message = String.Empty;
                    throw new LoadException(message);
                }
            }
        }
        // The status line and the lights are updated on every tick, whether or not the licence
        // check ran.
        statusLine.WriteStatusLine();
        for (Int32 index = 0; index < activityLightBar.SegmentCount(); index++)
        {
            // activityLights holds a per-segment countdown. A light stays lit while its value is
            // positive and goes dark once it has been reduced to zero or below. The count is never
            // reset here.
            if (activityLights[index] > 0)
            {
                activityLightBar.SegmentLit()[index] = true;
                activityLights[index] -= refreshTimer.Interval;
            }
            else
            {
                activityLightBar.SegmentLit()[index] = false;
            }
        }
        activityLightBar.Invalidate();
        // If the check above threw, this line is not reached and the timer stays stopped.
        refreshTimer.Start();
    }

    /// <summary>
    /// Increments the current program.
    /// </summary>
    private void OnStepBackClick(Object sender, EventArgs e)
    {
        // GetController's result is cast directly, so any other controller type throws
        // InvalidCastException here.
        SynthMatrixController controller = (SynthMatrixController)GetController();
        controller.IncrementProgram();
    }

    /// <summary>
    /// Decrements the current program.
    /// </summary>
    private void OnStepForwardClick(Object sender, EventArgs e)
    {
        SynthMatrixController controller = (SynthMatrixController)GetController();
        controller.DecrementProgram();
    }

    /// <summary>
    /// Lets the user pick a program in a dialog and applies it.
    /// </summary>
    private void OnProgramClick(Object sender, EventArgs e)
    {
        SynthMatrixController controller = (SynthMatrixController)GetController();
        using (ConfigDialog dialog = new ConfigDialog())
        {
            dialog.Text = StringResolver.ResolveString(-1191081743);
            // The dialog opens with the active program already selected. The program is applied
            // only when the user confirms with OK.
            dialog.SetSelectedProgram(controller.ActiveProgramNumber);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                controller.ApplyProgram(dialog.GetSelectedProgram());
            }
        }
    }

    /// <summary>
    /// Resets the controller with empty values.
    /// </summary>
    private void OnRandomizeClick(Object sender, EventArgs e)
    {
        SynthMatrixController controller = (SynthMatrixController)GetController();
        // The empty dictionary is passed as a fresh instance on every click.
        controller.Randomize(new Dictionary<String, String>());
    }

    /// <summary>
    /// Opens a file chosen by the user.
    /// </summary>
    private void OnOpenClick(Object sender, EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = FileNameHelper.FileFilter;
        // RestoreDirectory puts the process's current directory back after the dialog closes.
        dialog.RestoreDirectory = true;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            try
            {
                SynthMatrixController controller = (SynthMatrixController)GetController();
                // The bundle is imported before LoadDocument runs. A failure in either step,
                // including a LoadException from the licence check, is logged and shown to the
                // user as a warning rather than propagating.
                controller.ImportBundle(dialog.FileName);
                LoadDocument(dialog.FileName);
            }
            catch (Exception ex)
            {
                Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
                MessageBox.Show(StringResolver.ResolveString(-1191081757) + ex.Message, StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    /// <summary>
    /// Change window title.
    /// </summary>
    private void LoadDocument(String filename)
    {
        // Records the file name and shows it in the window title, then runs the same licence check
        // as OnRefreshTick. The title is already updated when the check fails.
        SetFileName(filename);
        this.Text = String.Concat(GetTitlePrefix(), StringResolver.ResolveString(-1191081826), GetFileName());
        Byte[] information;
        try
        {
            information = new Byte[] { 240, 224, 216, 222, 228, 202, 228, 92, 216, 210, 198 };
            // The file path and decryption match OnRefreshTick, and any failure here surfaces to
            // OnOpenClick's catch as a LoadException.
            information = FileLoader.DecriptBytes(Path.Combine(Application.CommonAppDataPath, Encoding.ASCII.GetString(information.Select(x => (Byte)(x - 105)).ToArray())));
        }
        catch
        {
            String message = String.Empty;
            throw new LoadException(message);
        }
        Int32 hashLength = DateTime.DaysInMonth(2001, 12) + 1;
        Byte[] storedHash = new Byte[hashLength];
        Array.Copy(information, information.Length - hashLength, storedHash, 0, hashLength);
        Byte[] payload = new Byte[information.Length - hashLength];
        Array.Copy(information, 0, payload, 0, payload.Length);
        Byte[] computedHash = null;
        using (SHA256Managed sHA256Managed = new SHA256Managed())
        {
            computedHash = sHA256Managed.ComputeHash(payload);
            sHA256Managed.Clear();
        }
        if (!HashVerifier.TestArraysEqual(computedHash, storedHash))
        {
            String message = String.Empty;
            throw new LoadException(message);
        }
        Byte[] headerLengthBytes = new Byte[4];
        Array.Copy(payload, headerLengthBytes, 4);
        // If the header length is larger than the payload allows, imageLength goes negative and
        // the array allocation throws outside the try blocks.
        Int32 headerLength = BitConverter.ToInt32(headerLengthBytes, 0);
        Int32 imageLength = payload.Length - headerLength - 4;
        Byte[] imageBytes = new Byte[imageLength];
        Array.Copy(payload, 4 + headerLength, imageBytes, 0, imageLength);
        MemoryStream image = null;
        Bitmap bitmap;
        try
        {
            using (image = new MemoryStream(imageBytes))
            {
                bitmap = (Bitmap)Bitmap.FromStream(image);
                image.Close();
            }
        }
        catch (Exception)
        {
            String message = String.Empty;
            throw new LoadException(message);
        }
        finally
        {
            if (image != null)
            {
                image.Dispose();
            }
        }
        // The tag table must hold at least 38 entries, because the walk can reach index 37.
        String[] splashTags = SplashTags();
        Random random = new Random((Int32)DateTime.Now.Ticks);
        Int32 limit = random.Next(25, 49);
        Double growth = 0.37;
        Double value = 3;
        // Same walk as in OnRefreshTick. With the limit drawn from [25, 48], the tag index is always
        // 19, 27 or 37.
        Boolean found = false;
        Int32 position = 0;
        String splashTag = null;
        while (!found)
        {
            value += growth * value;
            Int32 step = (Int32)Math.Floor(value);
            if (step > limit)
            {
                splashTag = splashTags[position];
                found = true;
            }
            else
            {
                position = step;
            }
        }

        Byte[] inscriptionBytes = Encoding.Unicode.GetBytes(splashTag);
        String inscriptionText;
        try
        {
            using (MemoryStream inscriptionSource = new MemoryStream(inscriptionBytes))
            {
                Stream inscription = new MemoryStream();
                StreamTransformer.Transform(bitmap, inscriptionSource, ref inscription);
                inscription.Seek(0, SeekOrigin.Begin);
                // The reader takes ownership of the inscription stream and disposes it when the
                // using block ends.
                using (StreamReader reader = new StreamReader(inscription, Encoding.Unicode))
                {
                    inscriptionText = reader.ReadToEnd();
                    reader.Close();
                }
            }
        }
        catch (Exception)
        {
            String message = String.Empty;
            throw new LoadException(message);
        }
        // Same three rules as in OnRefreshTick. The text needs at least 30 characters, character 16
        // is tied to character 29 by the 31 + code / 5 rule, character 8 is character 6 minus 32,
        // and the text starts with 's'.
        if (Convert.ToInt32(inscriptionText[16]) !=
            DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(inscriptionText[29]) / 5 ||
            inscriptionText[8] != inscriptionText[6] - 32 ||
            inscriptionText[0] != typeof(String).Name.ToLower()[0])
        {
            String message = String.Empty;
            throw new LoadException(message);
        }
    }

    private void OnSaveClick(Object sender, EventArgs e)
    {
        Char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
        String filename = GetFileName();
        // Saves in place only when the stored name is non-empty, its file-name part contains no
        // invalid characters and it is not the settings file. For example, a new document with no
        // name, or one whose name equals GetSettingsPath(), goes to Save As instead.
        if (filename != null && filename.Length > 0 && System.IO.Path.GetFileName(filename).IndexOfAny(invalidChars) == -1 && filename != GetSettingsPath())
        {
            try
            {
                SynthMatrixController controller = (SynthMatrixController)GetController();
                controller.SavePatchFile(filename);
            }
            catch (Exception ex)
            {
                Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
                // Save errors are logged and shown, and the document keeps its current file name.
                MessageBox.Show(StringResolver.ResolveString(-1191081848) + ex.Message, StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        else
        {
            SavePatchAs(sender, e);
        }
    }

    #endregion

    /// <summary>
    /// Builds the table of tags the licence image is read with.
    /// </summary>
    private static String[] SplashTags()
    {
        // Fifty resource ids, of which only a few distinct values repeat, are resolved in order.
        // The walk in the callers reads only positions 19, 27 and 37.
        Int32[] ids = new Int32[]
        {
            -1191101554, -1191102379, -1191102379, -1191102344, -1191102433,
            -1191102433, -1191102379, -1191102433, -1191102379, -1191102430,
            -1191102433, -1191102263, -1191102379, -1191102263, -1191102433,
            -1191102379, -1191102263, -1191102344, -1191102430, -1191102433,
            -1191102263, -1191101554, -1191102430, -1191102430, -1191102344,
            -1191102263, -1191102228, -1191102433, -1191102379, -1191102344,
            -1191101554, -1191102263, -1191102379, -1191102228, -1191102228,
            -1191102344, -1191102344, -1191102433, -1191102263, -1191101554,
            -1191102344, -1191102379, -1191102430, -1191102379, -1191102228,
            -1191102430, -1191102344, -1191102263, -1191102430, -1191102430
        };
        String[] tags = new String[ids.Length];
        for (Int32 index = 0; index < ids.Length; index++)
        {
            // Each entry is resolved through StringResolver on every call, so the table is rebuilt
            // each time SplashTags runs.
            tags[index] = StringResolver.ResolveString(ids[index]);
        }
        return tags;
    }

}
