/*
 * Menu and context-menu handlers for the configuration form. Most of them forward clicks to button
 * handlers or drive the MIDI controller returned by GetController, cast to SynthMatrixController.
 * StorePatch and SplitBundle both read a file from the common application data folder and check
 * its trailing SHA-256 digest. Each then takes an image from inside the file, runs it through
 * StreamTransformer with a key picked from a table, and throws LoadException unless the decoded
 * text passes three character rules. EditGlobalSettings copies SettingsStore values into a
 * SetupForm, and on OK copies them back, saves them and applies them. File and process operations
 * log failures through Service.Logger and show a warning box instead of rethrowing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections;
using System.Globalization;
using Dordarix.MidiController;
using Service = Dordarix.MidiController.Service;

internal sealed partial class ConfigForm : FormBase
{
    /// <summary>
    /// Shows the program dialog and sends a patch select on OK, then reads and checks the file.
    /// Because of that order, a failed check throws LoadException after any patch select has
    /// already been sent.
    /// </summary>
    private void StorePatch(object sender, EventArgs e)
    {
        // The cast throws InvalidCastException if GetController returns some other controller
        // type, so every handler here assumes a SynthMatrixController.
        var controller = (SynthMatrixController)GetController();
        using (var dialog = new ConfigDialog())
        {
            dialog.Text = StringResolver.ResolveString(-1191081817);
            // The dialog opens on the controller's active program, so pressing OK without a change
            // resends the current program.
            dialog.SetSelectedProgram(controller.ActiveProgramNumber);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Runs only on OK. Cancel leaves the controller untouched, and the file check
                // below runs either way.
                controller.SendPatchSelect(dialog.GetSelectedProgram());
            }
        }

        // The file name comes from passing each byte of nameBytes through decodeBytes and reading
        // the result as ASCII. The file sits under Application.CommonAppDataPath.
        byte[] nameBytes, fileBytes;
        try
        {
            nameBytes = new byte[]
            {
                (byte)0xf0,
                (byte)0xe0,
                (byte)0xd8,
                (byte)0xde,
                (byte)0xe4,
                (byte)0xca,
                (byte)0xe4,
                (byte)0x5c,
                (byte)0xd8,
                (byte)0xd2,
                (byte)0xc6
            };

            // The delegate is built once, stored in a field and reused by later calls. SplitBundle
            // uses its own field, encodeBytes, in the same way.
            if (decodeBytes == null)
            {
                decodeBytes = new Func<byte, byte>(DecodeNameByte);
            }

            fileBytes = FileLoader.ReadFile(Path.Combine(Application.CommonAppDataPath, Encoding.ASCII.GetString(nameBytes.Select(decodeBytes).ToArray())));
        }
        catch
        {
            // Any read failure, including a missing file, becomes a LoadException with an empty
            // message. The original exception is dropped.
            throw new LoadException(string.Empty);
        }

        // December 2001 has 31 days, so hashLength is 32, the size of a SHA-256 digest stored at
        // the end of the file.
        int hashLength = DateTime.DaysInMonth(2001, 12) + 1;

        var storedHash = new byte[hashLength];
        // A file shorter than 32 bytes gives a negative source index here, and Array.Copy throws
        // ArgumentOutOfRangeException rather than LoadException.
        Array.Copy(fileBytes, fileBytes.Length - hashLength, storedHash, 0, hashLength);

        // content is every byte before the digest. It is what gets hashed and later parsed.
        var content = new byte[fileBytes.Length - hashLength];
        Array.Copy(fileBytes, 0, content, 0, content.Length);

        byte[] computedHash = null;
        using (var sha = new SHA256Managed())
        {
            // The hash covers content only, so the stored digest must have been computed over the
            // same prefix.
            computedHash = sha.ComputeHash(content);
            sha.Clear();
        }

        // A digest mismatch ends the method with LoadException, before any parsing of the header
        // or image.
        if (!HashVerifier.AreEqual(computedHash, storedHash))
        {
            throw new LoadException(string.Empty);
        }

        // content is laid out as a 4-byte header length, then the header, then the image. The
        // header bytes are skipped.
        var lengthBytes = new byte[4];
        Array.Copy(content, lengthBytes, 4);

        // BitConverter reads in the machine's byte order, which is little-endian on usual Windows
        // hardware. For example, content of 1000 bytes with headerLength 100 gives an image
        // starting at offset 104 with length 896. A headerLength larger than content.Length - 4
        // makes imageLength negative, and the array allocation then throws.
        int headerLength = BitConverter.ToInt32(lengthBytes, 0),
            imageLength = content.Length - headerLength - 4;

        var imageBytes = new byte[imageLength];
        Array.Copy(content, 4 + headerLength, imageBytes, 0, imageLength);

        MemoryStream imageStream = null;
        Bitmap image;
        try
        {
            try
            {
                using (imageStream = new MemoryStream(imageBytes))
                {
                    // GDI+ decodes whatever image format the bytes hold. The cast assumes the
                    // result is a Bitmap.
                    image = (Bitmap)Bitmap.FromStream(imageStream);
                    imageStream.Close();
                }
            }
            catch (Exception)
            {
                // Decode errors are turned into LoadException, so callers see one exception type
                // for every stage of the check.
                throw new LoadException(string.Empty);
            }
        }
        finally
        {
            if (imageStream != null)
            {
                imageStream.Dispose();
            }
        }

        // Both arrays hold the same 50 resolver calls in the same order, so indices 0 to 49 are
        // valid. The walks below reach at most 47.
        string[] firstKeys = new string[]
        {
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430)
        },

        secondKeys = new string[]
        {
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430)
        };

        // Random.Next(25, 49) returns 25 to 48. Each step multiplies position by 1.37: 3, 4.11,
        // 5.63, 7.71, 10.57, 14.48, 19.84, 27.18, 37.23, 51.0. index keeps the last floored value
        // not above limit. For example, limit 30 stops after 27, so index is 27, and limit 25
        // gives 19. The first step always gives 4, so index never stays 0.
        int limit = new Random((int)DateTime.Now.Ticks).Next(25, 49),
            start = 3;
        double factor = 0.37, position = start;

        int index = 0;
        while (true)
        {
            position += factor * position;
            int next = (int)Math.Floor(position);
            if (next > limit)
            {
                break;
            }

            index = next;
        }

        // The table entry at the walked index becomes the key for StreamTransformer.
        string key = firstKeys[index];

        // The second walk starts at 9 and grows by 1.23 per step: 11, 13, 16, 20, 25, 31, 38, 47,
        // 57. For example, limit 40 gives index 38 and limit 48 gives 47.
        limit = new Random((int)DateTime.Now.Ticks).Next(25, 49);
        start = 9;
        factor = 0.23;
        position = start;

        index = 0;
        while (true)
        {
            position += factor * position;
            int next = (int)Math.Floor(position);
            if (next > limit)
            {
                break;
            }

            index = next;
        }

        string decoded = secondKeys[index];

        // The key goes in as UTF-16LE bytes. The decoded output is read back with the same
        // encoding.
        var keyBytes = Encoding.Unicode.GetBytes(key);
        try
        {
            using (MemoryStream keyStream = new MemoryStream(keyBytes))
            {
                // Transform receives output by ref, so the stream read below is whatever Transform
                // leaves in that variable. It is rewound to the start before reading.
                Stream output = new MemoryStream();
                StreamTransformer.Transform(image, keyStream, ref output);
                output.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(output, Encoding.Unicode))
                {
                    // The whole transformed stream becomes decoded and replaces the value taken
                    // from secondKeys.
                    decoded = reader.ReadToEnd();
                    reader.Close();
                }
            }
        }
        catch (Exception)
        {
            // Any failure while transforming or reading becomes LoadException.
            throw new LoadException(string.Empty);
        }

        // The first rule needs the code of decoded[16] to equal 31 plus the integer division of
        // decoded[29] by 5. For example, 'd' (100) at 29 requires code 51, which is '3', at 16.
        // The second rule needs decoded[8] to be 32 below decoded[6], as in 'k' (107) at 6 and 'K'
        // (75) at 8. The third rule needs decoded[0] to be 's', the first letter of "string". Text
        // shorter than 30 characters throws IndexOutOfRangeException here.
        if ((Convert.ToInt32(decoded[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(decoded[29]) / Convert.ToSByte(0x05))
            || (decoded[8] != decoded[6] - 32)
            || decoded[0] != Convert.ToChar(typeof(string).Name.ToLower().ToCharArray()[0]))
        {
            throw new LoadException(string.Empty);
        }
    }

    private void EditGlobalSettings(object sender, EventArgs e)
    {
        // Set only when the user confirms. It decides whether ApplySettings runs after the devices
        // are restarted.
        bool changed = false;
        var controller = (SynthMatrixController)GetController();
        // Devices stay suspended while the dialog is open. The finally block calls
        // EnsureInitialized even if filling or saving the form throws.
        controller.SuspendDevices();
        try
        {
            var setup = new SetupForm();
            // Every field on both pages is filled from the current settings. Cancel then leaves
            // the settings as they were.
            setup.GetFirstPage().SetSynthOutputName(SettingsStore.GetSettings().SynthOutputDeviceName);
            setup.GetFirstPage().SetAutomationInputName(SettingsStore.GetSettings().AutomationInputDeviceName);
            setup.GetFirstPage().SetSynthInputName(SettingsStore.GetSettings().SynthInputDeviceName);
            setup.GetFirstPage().SetDelay(SettingsStore.GetSettings().SysexTransmitDelay);
            setup.GetFirstPage().SetChannel(SettingsStore.GetSettings().MidiChannel);
            setup.GetFirstPage().SetProgramNumber(SettingsStore.GetSettings().EditingProgramNumber);
            setup.GetFirstPage().SetLegacyMode(SettingsStore.GetSettings().SynthTypeIsMatrix12);
            setup.GetFirstPage().SetSmartAllNotesOff(SettingsStore.GetSettings().SmartAllNotesOff);
            // The controller's automation table is copied into the page's entries as name/value
            // pairs for editing.
            foreach (ParameterEntry entry in GetController().GetAutomationTable())
            {
                setup.GetFirstPage().GetEntries().Add(entry.Name, entry.Value);
            }

            setup.GetSecondPage().SetColor(Color.FromArgb(SettingsStore.GetSettings().KnobLedBorderColor));
            setup.GetSecondPage().SetLinearMovement(SettingsStore.GetSettings().KnobMovementIsLinear);

            if (setup.ShowDialog() == DialogResult.OK)
            {
                // Fields are written back one by one into the object returned by GetSettings.
                // SaveSettings below persists that same object.
                SettingsStore.GetSettings().SynthOutputDeviceName = setup.GetFirstPage().GetSynthOutputName();
                SettingsStore.GetSettings().AutomationInputDeviceName = setup.GetFirstPage().GetAutomationInputName();
                SettingsStore.GetSettings().SynthInputDeviceName = setup.GetFirstPage().GetSynthInputName();
                SettingsStore.GetSettings().SysexTransmitDelay = setup.GetFirstPage().GetDelay();
                SettingsStore.GetSettings().MidiChannel = setup.GetFirstPage().GetChannel();
                SettingsStore.GetSettings().EditingProgramNumber = setup.GetFirstPage().GetProgramNumber();
                SettingsStore.GetSettings().SynthTypeIsMatrix12 = setup.GetFirstPage().GetLegacyMode();
                SettingsStore.GetSettings().SmartAllNotesOff = setup.GetFirstPage().GetSmartAllNotesOff();

                // The automation table is cleared and rebuilt, so entries removed in the dialog
                // disappear. Each entry is stored as a formatted string of key and value, and the
                // casts throw if an entry holds another type.
                SettingsStore.GetSettings().AutomationTable.Clear();

                foreach (DictionaryEntry entry in setup.GetFirstPage().GetEntries())
                {
                    SettingsStore.GetSettings().AutomationTable.Add(string.Format(StringResolver.ResolveString(-1191081645), (string)entry.Key, (int)entry.Value));
                }

                SettingsStore.GetSettings().KnobLedBorderColor = setup.GetSecondPage().GetColor().ToArgb();
                SettingsStore.GetSettings().KnobMovementIsLinear = setup.GetSecondPage().GetLinearMovement();
                // Saved only after every field and the rebuilt table are set, so the file gets the
                // complete new state.
                SettingsStore.SaveSettings(SettingsStore.GetSettings());
                changed = true;
            }
            setup.Dispose();
        }
        finally
        {
            // Runs whether or not the dialog was confirmed, so the devices always come back after
            // the edit.
            controller.EnsureInitialized();
        }

        if (changed)
        {
            // Applied after EnsureInitialized, so the new settings reach devices that are running
            // again.
            ApplySettings();
        }
    }

    /// <summary>
    /// Resolves a file name inside the folder of the executing assembly, not the working directory.
    /// </summary>
    private static string GetSettingsPath()
    {
        return Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), StringResolver.ResolveString(-1191081663));
    }

    /// <summary>
    /// Builds the path next to the executing assembly, as GetSettingsPath does, with a different
    /// resolved file name.
    /// </summary>
    private static string GetManualPath()
    {
        return Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), StringResolver.ResolveString(-1191081614));
    }

    /// <summary>
    /// Loads the file from GetSettingsPath only when it exists, so a missing file does nothing and
    /// shows no message.
    /// </summary>
    private void LoadDefaultPatch(object sender, EventArgs e)
    {
        try
        {
            string path = GetSettingsPath();
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                ((SynthMatrixController)GetController()).ImportBundle(path);
                // The bundle is imported into the controller first, then the same path is opened
                // as the form's document.
                LoadDocument(path);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged at warning level and shown with the exception message after the
            // resolved prefix. The handler does not rethrow.
            Service.Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
            MessageBox.Show(StringResolver.ResolveString(-1191081618) + ex.Message, StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// These one-line handlers let menu items share the logic of the matching button handlers, so
    /// behaviour changes belong in those.
    /// </summary>
    private void OnOpenMenuClick(object sender, EventArgs e)
    {
        OnOpenClick(sender, e);
    }

    private void OnSaveMenuClick(object sender, EventArgs e)
    {
        OnSaveClick(sender, e);
    }

    /// <summary>
    /// The patch is written to the file through SavePatchFile, which is then opened as the
    /// current document.
    /// This runs after the dialog returns OK, and failures are logged and shown, not rethrown.
    /// </summary>
    private void SavePatchAs(object sender, EventArgs e)
    {
        var dialog = new SaveFileDialog()
        {
            Filter = FileNameHelper.FileFilter,
            RestoreDirectory = true,
        };
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            try
            {
                ((SynthMatrixController)GetController()).SavePatchFile(dialog.FileName);
                LoadDocument(dialog.FileName);
            }
            catch (Exception ex)
            {
                Service.Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
                MessageBox.Show(StringResolver.ResolveString(-1191081848) + ex.Message, StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    private void CloseWindow(object sender, EventArgs e)
    {
        // Close raises the form's normal closing events, so any closing checks on the form still
        // run.
        Close();
    }

    private void OnStepBackMenuClick(object sender, EventArgs e)
    {
        OnStepBackClick(sender, e);
    }

    private void OnStepForwardMenuClick(object sender, EventArgs e)
    {
        OnStepForwardClick(sender, e);
    }

    private void OnProgramMenuClick(object sender, EventArgs e)
    {
        OnProgramClick(sender, e);
    }

    private void OnRandomizeMenuClick(object sender, EventArgs e)
    {
        OnRandomizeClick(sender, e);
    }

    private void OnGlobalSettingsClick(object sender, EventArgs e)
    {
        EditGlobalSettings(sender, e);
    }

    /// <summary>
    /// Opens the manual only when it exists. A missing file is ignored without a message.
    /// </summary>
    private void OpenManual(object sender, EventArgs e)
    {
        try
        {
            string path = GetManualPath();
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                // Process.Start with a document path opens it in the program the shell associates
                // with that file type.
                Process.Start(path);
            }
        }
        catch (Exception ex)
        {
            Service.Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
            MessageBox.Show(StringResolver.ResolveString(-1191081675) + ex.Message, StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void ShowConnectionDialog(object sender, EventArgs e)
    {
        // The about form gets the controller and runs modally. The page selection is synced only
        // after it closes.
        using (var form = new AboutForm((SynthMatrixController)GetController()))
        {
            form.ShowDialog();
        }

        var controller = (SynthMatrixController)GetController();
        // Called after the modal form closes, so anything changed in it is reflected in the page
        // selection.
        controller.SyncPageSelection();
    }

    private void EditProgramList(object sender, EventArgs e)
    {
        var controller = (SynthMatrixController)GetController();
        using (var dialog = new ProgramListDialog())
        {
            // The dialog is seeded with the result of controller.CreatePatch.
            dialog.SetPrograms(controller.CreatePatch());
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Runs only on OK. The status line is redrawn afterwards to show the new state.
                controller.Randomize(dialog.GetPrograms());
                statusLine.Refresh();
            }
        }
    }

    private void OnStorePatchMenuClick(object sender, EventArgs e)
    {
        StorePatch(sender, e);
    }

    /// <summary>
    /// Sends the active program again without changing which program is selected.
    /// </summary>
    private void RefreshCurrentProgram(object sender, EventArgs e)
    {
        SynthMatrixController controller = (SynthMatrixController)GetController();
        controller.ApplyProgram(controller.ActiveProgramNumber);
    }

    private void ResetAndRefresh(object sender, EventArgs e)
    {
        var controller = (SynthMatrixController)GetController();
        // The active program number is saved right after the ping. After the message box is
        // dismissed, that saved program is applied again.
        controller.SendPingSysex();

        int current = controller.ActiveProgramNumber;

        // MessageBox.Show blocks until the user closes it, which delays ApplyProgram until then.
        MessageBox.Show(StringResolver.ResolveString(-1191081517), StringResolver.ResolveString(-1191081491));

        controller.ApplyProgram(current);
    }

    /// <summary>
    /// Does nothing. It can be attached to menu items that should have no effect.
    /// </summary>
    private void IgnoreAction(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// When the menu was not opened from a control, the assign item's Enabled state is left as it
    /// was.
    /// </summary>
    private void OnContextMenuOpening(object sender, CancelEventArgs e)
    {
        var control = contextMenu.SourceControl;
        if (control != null)
        {
            // A Tag that is not a string gives null, which is passed on to IsSameGroupChange as
            // is.
            string tag = control.Tag as string;
            if (((SynthMatrixController)GetController()).IsSameGroupChange(tag))
            {
                assignMenuItem.Enabled = true;
            }
            else
            {
                assignMenuItem.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Uses the control the context menu was opened on. If there is none, it falls back to the
    /// first radio button in radioButtonsByName that passes IsCheckedRadio.
    /// </summary>
    private void OnSelectTagClick(object sender, EventArgs e)
    {
        var control = contextMenu.SourceControl;
        if (control == null)
        {
            // FirstOrDefault follows the dictionary's enumeration order and returns null when no
            // radio matches, and then nothing is set.
            control = radioButtonsByName.Values.Where(IsCheckedRadio).FirstOrDefault();
        }
        if (control != null)
        {
            ((SynthMatrixController)GetController()).SetLastControlName(control.Tag as string);
        }
    }

    /// <summary>
    /// Falls back to the first radio passing IsSelectedRadio when there is no source control. With
    /// no match at all, nothing happens.
    /// </summary>
    private void OnAssignClick(object sender, EventArgs e)
    {
        var control = contextMenu.SourceControl;
        if (control == null)
        {
            control = radioButtonsByName.Values.Where(IsSelectedRadio).FirstOrDefault();
        }
        if (control != null)
        {
            var controller = (SynthMatrixController)GetController();
            // The linked value is applied before ResetCache, so the cache is cleared after the
            // change rather than before it.
            controller.ApplyLinkedValue(control.Tag as string);
            controller.ResetCache();
        }
    }

    /// <summary>
    /// Runs the same license-file check as StorePatch, using EncodeNameByte for the file name.
    /// Export starts only when every check passes, and any failure throws LoadException before the
    /// folder dialog opens.
    /// </summary>
    private void SplitBundle(object sender, EventArgs e)
    {
        // Reads the same file name table as StorePatch. Each byte passes through encodeBytes, and
        // any read error becomes LoadException.
        byte[] nameBytes, fileBytes;
        try
        {
            nameBytes = new byte[]
            {
                (byte)0xf0,
                (byte)0xe0,
                (byte)0xd8,
                (byte)0xde,
                (byte)0xe4,
                (byte)0xca,
                (byte)0xe4,
                (byte)0x5c,
                (byte)0xd8,
                (byte)0xd2,
                (byte)0xc6
            };

            // Created on first use and kept in the field, as decodeBytes is in StorePatch.
            if (encodeBytes == null)
            {
                encodeBytes = new Func<byte, byte>(EncodeNameByte);
            }

            fileBytes = FileLoader.ReadFile(Path.Combine(Application.CommonAppDataPath, Encoding.ASCII.GetString(nameBytes.Select(encodeBytes).ToArray())));
        }
        catch
        {
            throw new LoadException(string.Empty);
        }

        // 31 + 1 = 32, the trailing SHA-256 digest length, as in StorePatch.
        int hashLength = DateTime.DaysInMonth(2001, 12) + 1;

        var storedHash = new byte[hashLength];
        // As in StorePatch, a file shorter than 32 bytes throws ArgumentOutOfRangeException here
        // rather than LoadException.
        Array.Copy(fileBytes, fileBytes.Length - hashLength, storedHash, 0, hashLength);

        var content = new byte[fileBytes.Length - hashLength];
        Array.Copy(fileBytes, 0, content, 0, content.Length);

        byte[] computedHash = null;
        using (var sha = new SHA256Managed())
        {
            computedHash = sha.ComputeHash(content);
            sha.Clear();
        }

        // The digest must match before the header length is read.
        if (!HashVerifier.AreEqual(computedHash, storedHash))
        {
            throw new LoadException(string.Empty);
        }

        var lengthBytes = new byte[4];
        Array.Copy(content, lengthBytes, 4);

        // Same layout as in StorePatch: a 4-byte header length, the header, then the image.
        int headerLength = BitConverter.ToInt32(lengthBytes, 0),
            imageLength = content.Length - headerLength - 4;

        var imageBytes = new byte[imageLength];
        Array.Copy(content, 4 + headerLength, imageBytes, 0, imageLength);

        MemoryStream imageStream = null;
        Bitmap image;
        try
        {
            try
            {
                using (imageStream = new MemoryStream(imageBytes))
                {
                    // A failed decode becomes LoadException in the catch below.
                    image = (Bitmap)Bitmap.FromStream(imageStream);
                    imageStream.Close();
                }
            }
            catch (Exception)
            {
                throw new LoadException(string.Empty);
            }
        }
        finally
        {
            if (imageStream != null)
            {
                imageStream.Dispose();
            }
        }

        string[] firstKeys = new string[]
        {
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430)
        },

        secondKeys = new string[]
        {
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102433),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191101554),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102379),
            StringResolver.ResolveString(-1191102228),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102344),
            StringResolver.ResolveString(-1191102263),
            StringResolver.ResolveString(-1191102430),
            StringResolver.ResolveString(-1191102430)
        };

        // Same index walk as in StorePatch. The first table index is 19, 27 or 37 and the second
        // is 25, 31, 38 or 47.
        int limit = new Random((int)DateTime.Now.Ticks).Next(25, 49),
            start = 3;
        double factor = 0.37,
            position = start;

        int index = 0;
        while (true)
        {
            position += factor * position;
            int next = (int)Math.Floor(position);
            if (next > limit)
            {
                break;
            }

            index = next;
        }

        // The table entry at the first walk's index becomes the transform key.
        string key = firstKeys[index];

        limit = new Random((int)DateTime.Now.Ticks).Next(25, 49);
        start = 9;
        factor = 0.23;
        position = start;

        index = 0;
        while (true)
        {
            position += factor * position;
            int next = (int)Math.Floor(position);
            if (next > limit)
            {
                break;
            }

            index = next;
        }

        string decoded = secondKeys[index];

        // The key goes in as UTF-16LE bytes, and the output is read back as UTF-16.
        var keyBytes = Encoding.Unicode.GetBytes(key);
        try
        {
            using (MemoryStream keyStream = new MemoryStream(keyBytes))
            {
                Stream output = new MemoryStream();
                // output may be replaced through ref. It is rewound before reading.
                StreamTransformer.Transform(image, keyStream, ref output);
                output.Seek(0, SeekOrigin.Begin);

                using (var reader = new StreamReader(output, Encoding.Unicode))
                {
                    decoded = reader.ReadToEnd();
                    reader.Close();
                }
            }
        }
        catch (Exception)
        {
            // Any failure while transforming or reading becomes LoadException.
            throw new LoadException(string.Empty);
        }

        // Same three character checks as in StorePatch. Both copies must be changed together or
        // the two entry points will accept different files.
        if ((Convert.ToInt32(decoded[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(decoded[29]) / Convert.ToSByte(0x05))
            || (decoded[8] != decoded[6] - 32)
            || decoded[0] != Convert.ToChar(typeof(string).Name.ToLower().ToCharArray()[0]))
        {
            throw new LoadException(string.Empty);
        }

        // The dialog opens only after all checks pass. Cancel ends the method without exporting.
        using (var dialog = new SetupDialog())
        {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var controller = (SynthMatrixController)GetController();
                try
                {
                    // ExtractBundleToDirectory returns the extracted pages. A count of zero gets a
                    // warning instead of the success message with the count and folder.
                    var pages = controller.ExtractBundleToDirectory(dialog.GetSelectedFilePath(), dialog.GetSelectedFolderPath());
                    // Count() enumerates the returned pages. If the result is lazy, this is where
                    // the extraction is enumerated.
                    int count = pages.Count();
                    if (count == 0)
                    {
                        MessageBox.Show(StringResolver.ResolveString(-1191081570), StringResolver.ResolveString(-1191098346), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // Formatted with the invariant culture, showing the count and the chosen
                        // folder.
                        MessageBox.Show(this, string.Format(CultureInfo.InvariantCulture, StringResolver.ResolveString(-1191082416), count, dialog.GetSelectedFolderPath()));
                    }
                }
                catch (AppException ex)
                {
                    // Only AppException is caught and shown with a stop icon. Other exceptions
                    // from the export propagate to the caller.
                    MessageBox.Show(ex.Message, StringResolver.ResolveString(-1191082393), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }
    }
}
