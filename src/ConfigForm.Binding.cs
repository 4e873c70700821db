internal sealed partial class ConfigForm : FormBase
{
    /// <summary>
    /// Creates the SynthMatrixController on first read and returns that same instance afterwards.
    /// Because of this, every cast to SynthMatrixController in this class reaches one controller,
    /// and the handlers that DetachController removes are on the controller AttachController used.
    /// </summary>
    protected override ControllerBase Controller
    {
        get
        {
            if (this.synthController == null)
            {
                this.synthController = new SynthMatrixController();
            }
            return this.synthController;
        }
    }

    /// <summary>
    /// Visits only the form's direct children; the action must recurse into nested containers
    /// itself. Layout is suspended for the whole walk, so changes the action makes are laid out
    /// once when ResumeLayout runs.
    /// </summary>
    private void ForEachControl(System.Action<System.Windows.Forms.Control, object> action, object state)
    {
        this.SuspendLayout();
        foreach (System.Windows.Forms.Control control in this.Controls)
        {
            action.Invoke(control, state);
        }
        this.ResumeLayout();
    }

    private void IndexControls()
    {
        // Both maps are cleared first because IndexControl uses Dictionary.Add, which throws
        // ArgumentException on a name already present. Re-indexing without clearing would fail on
        // the first control.
        this.radioButtonsByName.Clear();
        this.knobsByName.Clear();
        this.ForEachControl(new System.Action<System.Windows.Forms.Control, object>(this.IndexControl), null);
    }

    /// <summary>
    /// A radio button drawn with Button appearance goes into radioButtonsByName, and a KnobControl
    /// goes into knobsByName, each keyed by Name; neither is searched further. Every other control,
    /// including radio buttons with normal appearance, is searched through its child controls, so
    /// buttons and knobs inside panels are found too. Two indexed controls with the same Name throw
    /// ArgumentException.
    /// </summary>
    private void IndexControl(System.Windows.Forms.Control control, object state)
    {
        System.Windows.Forms.RadioButton radioButton = control as System.Windows.Forms.RadioButton;
        KnobControl knob = control as KnobControl;
        if (radioButton != null && radioButton.Appearance == System.Windows.Forms.Appearance.Button)
        {
            this.radioButtonsByName.Add(radioButton.Name, radioButton);
            return;
        }
        if (knob != null)
        {
            this.knobsByName.Add(knob.Name, knob);
            return;
        }
        foreach (System.Windows.Forms.Control child in control.Controls)
        {
            this.IndexControl(child, null);
        }
    }

    private void ApplyColor(System.Drawing.Color color, bool isLinear)
    {
        ConfigForm.ColorApplier applier = new ConfigForm.ColorApplier();
        applier.Color = color;
        applier.IsLinear = isLinear;
        // The dictionary values are copied to lists so that List.ForEach can pass each indexed
        // button, then each knob, to one applier holding the chosen color and linear flag.
        System.Linq.Enumerable.ToList<System.Windows.Forms.RadioButton>(this.radioButtonsByName.Values).ForEach(new System.Action<System.Windows.Forms.RadioButton>(applier.Apply));
        System.Linq.Enumerable.ToList<KnobControl>(this.knobsByName.Values).ForEach(new System.Action<KnobControl>(applier.Apply));
    }

    /// <summary>
    /// Rewrites a label according to which page button is checked. Three prefix families are
    /// handled, with button-name prefixes of 5, 7 and 6 characters and button numbers 1–5, 1–3 and
    /// 1–4. For each number, the label's leading characters become a button name. The first checked
    /// button stops the search and puts its digit into the label. A label with no matching prefix,
    /// or with no checked button in its family, comes back unchanged.
    /// </summary>
    private string ExpandLabel(string label)
    {
        string result = label;
        if (result.StartsWith(StringResolver.ResolveString(-1191078333)) || result.StartsWith(StringResolver.ResolveString(-1191078321)))
        {
            for (int number = 1; number < 6; number++)
            {
                // Every 'X' within the first five characters is replaced by the current digit; for
                // example, with number 2 each 'X' there becomes '2'. Characters after the first
                // five take no part in the button name.
                string buttonName = result.Substring(0, 5).Replace('X', number.ToString()[0]);
                // The dictionary indexer throws KeyNotFoundException when the built name was not
                // indexed. Every button from 1 to the loop bound must therefore exist as a
                // Button-appearance radio button before a label of this family is expanded.
                System.Windows.Forms.RadioButton button = radioButtonsByName[buttonName];
                if (button.Checked)
                {
                    // The placeholder is replaced everywhere in the label with the formatted
                    // digit. The break keeps a later checked button from being applied as well.
                    result = result.Replace(StringResolver.ResolveString(-1191114559), string.Format(StringResolver.ResolveString(-1191078277), number.ToString()[0]));
                    break;
                }
            }
        }
        else
        {
            if (result.StartsWith(StringResolver.ResolveString(-1191078297)))
            {
                // This family tries buttons 1 to 3 and builds its button name from the first seven
                // characters.
                for (int number = 1; number < 4; number++)
                {
                    string buttonName = result.Substring(0, 7).Replace('X', number.ToString()[0]);
                    System.Windows.Forms.RadioButton button = radioButtonsByName[buttonName];
                    if (button.Checked)
                    {
                        result = result.Replace(StringResolver.ResolveString(-1191114559), string.Format(StringResolver.ResolveString(-1191078277), number.ToString()[0]));
                        break;
                    }
                }
            }
            else
            {
                if (result.StartsWith(StringResolver.ResolveString(-1191078379)))
                {
                    // This family tries buttons 1 to 4 and builds its button name from the first
                    // six characters.
                    for (int number = 1; number < 5; number++)
                    {
                        string buttonName = result.Substring(0, 6).Replace('X', number.ToString()[0]);
                        System.Windows.Forms.RadioButton button = radioButtonsByName[buttonName];
                        if (button.Checked)
                        {
                            result = result.Replace(StringResolver.ResolveString(-1191114559), string.Format(StringResolver.ResolveString(-1191078277), number.ToString()[0]));
                            break;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Splits a paged parameter name into two parts: the key of the shared on-form control, and the
    /// name of the radio button that selects the page. The three prefix families line up with those
    /// in ExpandLabel, giving button names of 5, 7 and 6 characters. A name with none of the
    /// prefixes returns false with both outputs null. A name shorter than the positions read makes
    /// Substring throw.
    /// </summary>
    private bool TrySplitKey(string key, out string controlKey, out string buttonName)
    {
        string name = key;
        if (name.StartsWith(StringResolver.ResolveString(-1191102681)) || name.StartsWith(StringResolver.ResolveString(-1191102512)))
        {
            // The character at index 4 is taken as the page digit. Replace swaps every occurrence
            // of that character in the whole name. A name that also holds that digit at, say,
            // index 9 has both copies replaced.
            string digit = name.Substring(4, 1);
            controlKey = name.Replace(digit, StringResolver.ResolveString(-1191078400));
            buttonName = name.Substring(0, 5);
            return true;
        }
        if (name.StartsWith(StringResolver.ResolveString(-1191102499)))
        {
            // Only the character at index 6 is replaced here. The key is spliced from the first
            // six characters, the replacement, and everything from index 7 on.
            controlKey = name.Substring(0, 6) + StringResolver.ResolveString(-1191078400) + name.Substring(7, name.Length - 7);
            buttonName = name.Substring(0, 7);
            return true;
        }
        if (name.StartsWith(StringResolver.ResolveString(-1191102520)))
        {
            // Works like the first family, but the digit sits at index 5 and the button name is
            // six characters long.
            string digit = name.Substring(5, 1);
            controlKey = name.Replace(digit, StringResolver.ResolveString(-1191078400));
            buttonName = name.Substring(0, 6);
            return true;
        }
        controlKey = null;
        buttonName = null;
        return false;
    }

    /// <summary>
    /// A paged parameter reaches its control only when the radio button for its page is checked.
    /// Changes for other pages return without touching any control. Names that do not split are
    /// looked up directly in the control map; an unknown name is only logged as a warning.
    /// </summary>
    protected override void OnParameterChanged(object sender, ControllerBase.ParameterChange change)
    {
        string controlKey = null;
        string buttonName = null;
        if (this.TrySplitKey(change.Name, out controlKey, out buttonName))
        {
            System.Windows.Forms.RadioButton radioButton = null;
            // TryGetValue leaves radioButton null when the button name was never indexed, which
            // also drops the change.
            this.radioButtonsByName.TryGetValue(buttonName, out radioButton);
            if (radioButton != null && radioButton.Checked)
            {
                System.Windows.Forms.Control control = null;
                // When controlKey is missing from the map, control stays null and ApplyChange logs
                // a warning for it.
                this.GetControlMap().TryGetValue(controlKey, out control);
                this.ApplyChange(change, control);
                return;
            }
        }
        else
        {
            System.Windows.Forms.Control control2 = null;
            if (this.GetControlMap().TryGetValue(change.Name, out control2))
            {
                this.ApplyChange(change, control2);
                return;
            }
            Dordarix.MidiController.Service.Logger.WriteLine(this, System.Diagnostics.TraceLevel.Warning, StringResolver.ResolveString(-1191078392) + change.Name);
        }
    }

    /// <summary>
    /// Only controls implementing IRadioSource can take a value; anything else, including a null
    /// control, just produces a warning. After the value is set, knobs and combo selectors also
    /// push the new value into the status line; other IRadioSource controls do not. Each applied
    /// change is logged at Verbose level with its name and value.
    /// </summary>
    private void ApplyChange(ControllerBase.ParameterChange change, System.Windows.Forms.Control control)
    {
        IRadioSource source = control as IRadioSource;
        if (source != null)
        {
            source.Value = change.Value;
            if (source is KnobControl || source is ComboSelector)
            {
                this.statusLine.RefreshFromControl(source);
            }
            Dordarix.MidiController.Service.Logger.WriteLine(this, System.Diagnostics.TraceLevel.Verbose, string.Format(StringResolver.ResolveString(-1191078156), change.Name, change.Value));
            return;
        }
        Dordarix.MidiController.Service.Logger.WriteLine(this, System.Diagnostics.TraceLevel.Warning, string.Format(StringResolver.ResolveString(-1191078210), change.Name));
    }

    private string BuildTitle()
    {
        string result;
        // TraceLevel orders Off, Error, Warning, Info, Verbose. The title therefore shows the
        // current level only when logging is set to Warning or more detailed.
        if (Dordarix.MidiController.Service.Logger.Switch.Level > System.Diagnostics.TraceLevel.Error)
        {
            result = string.Format(StringResolver.ResolveString(-1191078119), this.Controller.GetDisplayName(), Dordarix.MidiController.Service.Logger.Switch.Level);
        }
        else
        {
            result = this.Controller.GetDisplayName();
        }
        return result;
    }

    protected override void OnLoad(System.EventArgs e)
    {
        // When ProcessGuard reports true, loading stops here. Controls are not indexed, the status
        // line is not created and the controller is not attached.
        if (ProcessGuard.IsRunningProcess())
        {
            return;
        }
        this.GetSplash().SetStatusText(StringResolver.ResolveString(-1191078091));
        // Indexing must come before anything that calls ExpandLabel or OnParameterChanged, since
        // both read radioButtonsByName.
        this.IndexControls();
        this.ApplySettings();
        ((SynthMatrixController)this.Controller).SendPatchName(null);
        // statusLine must exist before AttachController, because the events that controller raises
        // refresh it.
        this.statusLine = new StatusLineBuilder(this.statusPanel, this.Controller, new System.Func<string, string>(this.ExpandLabel));
        this.PopulateSelectors();
        this.GetSplash().SetStatusText(StringResolver.ResolveString(-1191078102));
        this.AttachController();
        this.SetupKnobTicks();
        this.Text = this.BuildTitle();
        // Three activity bar segments get fixed colors, so SegmentColors() must return at least
        // three entries.
        this.activityLightBar.SegmentColors()[0] = System.Drawing.Color.FromArgb(144, 255, 144);
        this.activityLightBar.SegmentColors()[1] = System.Drawing.Color.FromArgb(92, 171, 255);
        this.activityLightBar.SegmentColors()[2] = System.Drawing.Color.FromArgb(255, 64, 32);
        // The startup splash is dismissed before the registration file is checked. A failure
        // there throws out of OnLoad after the splash is gone.
        if (this.GetSplash() != null)
        {
            // The splash is set to null after closing, so a later GetSplash() returns null and the
            // null check skips a second close.
            this.GetSplash().CloseSplash();
            this.SetSplash(null);
        }
        byte[] nameBytes;
        byte[] fileBytes;
        // Any failure while building the path or reading the file is turned into a LoadException
        // with an empty message.
        try
        {
            nameBytes = new byte[]
            {
                240,
                224,
                216,
                222,
                228,
                202,
                228,
                92,
                216,
                210,
                198
            };
            string path = System.Windows.Forms.Application.CommonAppDataPath;
            System.Text.Encoding ascii = System.Text.Encoding.ASCII;
            if (decodeBytes == null)
            {
                // The decoding delegate is created once and kept in decodeBytes, so later loads
                // reuse it.
                decodeBytes = new System.Func<byte, byte>(ConfigForm.DecodeNameByte);
            }
            // Each byte of nameBytes passes through decodeBytes, and the result is read as ASCII
            // to form a file name under CommonAppDataPath.
            fileBytes = FileLoader.ReadFile(System.IO.Path.Combine(path, ascii.GetString(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Select<byte, byte>(nameBytes, decodeBytes)))));
        }
        catch
        {
            string message = string.Empty;
            throw new LoadException(message);
        }
        // DaysInMonth(2001, 12) is 31, so hashLength is 32, the byte size of a SHA-256 digest. The
        // last 32 bytes of the file hold the stored hash, and everything before them is the
        // payload. A file shorter than 32 bytes makes Array.Copy throw here, outside the
        // LoadException handling.
        int hashLength = System.DateTime.DaysInMonth(2001, 12) + 1;
        byte[] storedHash = new byte[hashLength];
        System.Array.Copy(fileBytes, fileBytes.Length - hashLength, storedHash, 0, hashLength);
        byte[] payload = new byte[fileBytes.Length - hashLength];
        System.Array.Copy(fileBytes, 0, payload, 0, payload.Length);
        byte[] computedHash = null;
        // The payload is hashed with SHA-256 and compared with the stored digest. A mismatch ends
        // the load with LoadException.
        System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();
        try
        {
            computedHash = sha256.ComputeHash(payload);
            sha256.Clear();
        }
        finally
        {
            ((System.IDisposable)sha256).Dispose();
        }
        if (!HashVerifier.Matches(computedHash, storedHash))
        {
            string message2 = string.Empty;
            throw new LoadException(message2);
        }
        // The payload starts with a four-byte length, read by BitConverter in machine byte order.
        // That many bytes are then skipped, and the remainder is the image. Example: a 968-byte
        // payload whose header reads 100 yields an 864-byte image starting at offset 104.
        byte[] header = new byte[4];
        System.Array.Copy(payload, header, 4);
        int skipLength = System.BitConverter.ToInt32(header, 0);
        int imageLength = payload.Length - skipLength - 4;
        byte[] imageBytes = new byte[imageLength];
        System.Array.Copy(payload, 4 + skipLength, imageBytes, 0, imageLength);
        System.IO.MemoryStream imageStream = null;
        System.Drawing.Bitmap bitmap;
        try
        {
            try
            {
                // A decoding failure in Image.FromStream, or an image that is not a Bitmap,
                // becomes LoadException.
                using (imageStream = new System.IO.MemoryStream(imageBytes))
                {
                    bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(imageStream);
                    imageStream.Close();
                }
            }
            catch (System.Exception)
            {
                string message3 = string.Empty;
                throw new LoadException(message3);
            }
        }
        finally
        {
            // The outer finally disposes the stream again; disposing a MemoryStream twice has no
            // further effect.
            if (imageStream != null)
            {
                imageStream.Dispose();
            }
        }
        // Fifty resolved strings form the candidate table; the loop below picks one entry by
        // index.
        string[] keys = new string[50];
        keys[0] = StringResolver.ResolveString(-1191101554);
        keys[1] = StringResolver.ResolveString(-1191102379);
        keys[2] = StringResolver.ResolveString(-1191102379);
        keys[3] = StringResolver.ResolveString(-1191102344);
        keys[4] = StringResolver.ResolveString(-1191102433);
        keys[5] = StringResolver.ResolveString(-1191102433);
        keys[6] = StringResolver.ResolveString(-1191102379);
        keys[7] = StringResolver.ResolveString(-1191102433);
        keys[8] = StringResolver.ResolveString(-1191102379);
        keys[9] = StringResolver.ResolveString(-1191102430);
        keys[10] = StringResolver.ResolveString(-1191102433);
        keys[11] = StringResolver.ResolveString(-1191102263);
        keys[12] = StringResolver.ResolveString(-1191102379);
        keys[13] = StringResolver.ResolveString(-1191102263);
        keys[14] = StringResolver.ResolveString(-1191102433);
        keys[15] = StringResolver.ResolveString(-1191102379);
        keys[16] = StringResolver.ResolveString(-1191102263);
        keys[17] = StringResolver.ResolveString(-1191102344);
        keys[18] = StringResolver.ResolveString(-1191102430);
        keys[19] = StringResolver.ResolveString(-1191102433);
        keys[20] = StringResolver.ResolveString(-1191102263);
        keys[21] = StringResolver.ResolveString(-1191101554);
        keys[22] = StringResolver.ResolveString(-1191102430);
        keys[23] = StringResolver.ResolveString(-1191102430);
        keys[24] = StringResolver.ResolveString(-1191102344);
        keys[25] = StringResolver.ResolveString(-1191102263);
        keys[26] = StringResolver.ResolveString(-1191102228);
        keys[27] = StringResolver.ResolveString(-1191102433);
        keys[28] = StringResolver.ResolveString(-1191102379);
        keys[29] = StringResolver.ResolveString(-1191102344);
        keys[30] = StringResolver.ResolveString(-1191101554);
        keys[31] = StringResolver.ResolveString(-1191102263);
        keys[32] = StringResolver.ResolveString(-1191102379);
        keys[33] = StringResolver.ResolveString(-1191102228);
        keys[34] = StringResolver.ResolveString(-1191102228);
        keys[35] = StringResolver.ResolveString(-1191102344);
        keys[36] = StringResolver.ResolveString(-1191102344);
        keys[37] = StringResolver.ResolveString(-1191102433);
        keys[38] = StringResolver.ResolveString(-1191102263);
        keys[39] = StringResolver.ResolveString(-1191101554);
        keys[40] = StringResolver.ResolveString(-1191102344);
        keys[41] = StringResolver.ResolveString(-1191102379);
        keys[42] = StringResolver.ResolveString(-1191102430);
        keys[43] = StringResolver.ResolveString(-1191102379);
        keys[44] = StringResolver.ResolveString(-1191102228);
        keys[45] = StringResolver.ResolveString(-1191102430);
        keys[46] = StringResolver.ResolveString(-1191102344);
        keys[47] = StringResolver.ResolveString(-1191102263);
        keys[48] = StringResolver.ResolveString(-1191102430);
        keys[49] = StringResolver.ResolveString(-1191102430);
        System.DateTime now = System.DateTime.Now;
        // The generator is seeded from the low 32 bits of the tick count. Next(25, 49) yields a
        // limit from 25 to 48 inclusive.
        System.Random random = new System.Random((int)now.Ticks);
        int limit = random.Next(25, 49);
        int start = 3;
        double growth = 0.37;
        double step = (double)start;
        bool done = false;
        int index = 0;
        string key = null;
        // step grows by 37% per turn, and index keeps the last floored value not above limit.
        // Starting from 3, the floors are 4, 5, 7, 10, 14, 19, 27, 37, 51. The index is therefore
        // 19 for limits 25–26, 27 for 27–36, and 37 for 37–48. Example: with limit 30, 27 is
        // accepted, then 37 exceeds it, so keys[27] is chosen.
        while (!done)
        {
            step += growth * step;
            int next = (int)System.Math.Floor(step);
            if (next <= limit)
            {
                index = next;
                continue;
            }
            key = keys[index];
            done = true;
        }
        string[] checkKeys = new string[50];
        checkKeys[0] = StringResolver.ResolveString(-1191101554);
        checkKeys[1] = StringResolver.ResolveString(-1191102379);
        checkKeys[2] = StringResolver.ResolveString(-1191102379);
        checkKeys[3] = StringResolver.ResolveString(-1191102344);
        checkKeys[4] = StringResolver.ResolveString(-1191102433);
        checkKeys[5] = StringResolver.ResolveString(-1191102433);
        checkKeys[6] = StringResolver.ResolveString(-1191102379);
        checkKeys[7] = StringResolver.ResolveString(-1191102433);
        checkKeys[8] = StringResolver.ResolveString(-1191102379);
        checkKeys[9] = StringResolver.ResolveString(-1191102430);
        checkKeys[10] = StringResolver.ResolveString(-1191102433);
        checkKeys[11] = StringResolver.ResolveString(-1191102263);
        checkKeys[12] = StringResolver.ResolveString(-1191102379);
        checkKeys[13] = StringResolver.ResolveString(-1191102263);
        checkKeys[14] = StringResolver.ResolveString(-1191102433);
        checkKeys[15] = StringResolver.ResolveString(-1191102379);
        checkKeys[16] = StringResolver.ResolveString(-1191102263);
        checkKeys[17] = StringResolver.ResolveString(-1191102344);
        checkKeys[18] = StringResolver.ResolveString(-1191102430);
        checkKeys[19] = StringResolver.ResolveString(-1191102433);
        checkKeys[20] = StringResolver.ResolveString(-1191102263);
        checkKeys[21] = StringResolver.ResolveString(-1191101554);
        checkKeys[22] = StringResolver.ResolveString(-1191102430);
        checkKeys[23] = StringResolver.ResolveString(-1191102430);
        checkKeys[24] = StringResolver.ResolveString(-1191102344);
        checkKeys[25] = StringResolver.ResolveString(-1191102263);
        checkKeys[26] = StringResolver.ResolveString(-1191102228);
        checkKeys[27] = StringResolver.ResolveString(-1191102433);
        checkKeys[28] = StringResolver.ResolveString(-1191102379);
        checkKeys[29] = StringResolver.ResolveString(-1191102344);
        checkKeys[30] = StringResolver.ResolveString(-1191101554);
        checkKeys[31] = StringResolver.ResolveString(-1191102263);
        checkKeys[32] = StringResolver.ResolveString(-1191102379);
        checkKeys[33] = StringResolver.ResolveString(-1191102228);
        checkKeys[34] = StringResolver.ResolveString(-1191102228);
        checkKeys[35] = StringResolver.ResolveString(-1191102344);
        checkKeys[36] = StringResolver.ResolveString(-1191102344);
        checkKeys[37] = StringResolver.ResolveString(-1191102433);
        checkKeys[38] = StringResolver.ResolveString(-1191102263);
        checkKeys[39] = StringResolver.ResolveString(-1191101554);
        checkKeys[40] = StringResolver.ResolveString(-1191102344);
        checkKeys[41] = StringResolver.ResolveString(-1191102379);
        checkKeys[42] = StringResolver.ResolveString(-1191102430);
        checkKeys[43] = StringResolver.ResolveString(-1191102379);
        checkKeys[44] = StringResolver.ResolveString(-1191102228);
        checkKeys[45] = StringResolver.ResolveString(-1191102430);
        checkKeys[46] = StringResolver.ResolveString(-1191102344);
        checkKeys[47] = StringResolver.ResolveString(-1191102263);
        checkKeys[48] = StringResolver.ResolveString(-1191102430);
        checkKeys[49] = StringResolver.ResolveString(-1191102430);
        now = System.DateTime.Now;
        random = new System.Random((int)now.Ticks);
        limit = random.Next(25, 49);
        start = 9;
        growth = 0.23;
        step = (double)start;
        done = false;
        index = 0;
        string text = null;
        while (!done)
        {
            step += growth * step;
            int next = (int)System.Math.Floor(step);
            if (next <= limit)
            {
                index = next;
                continue;
            }
            text = checkKeys[index];
            done = true;
        }
        // The chosen key is encoded as UTF-16 and passed, together with the bitmap, to
        // StreamTransformer.Transform. Its output is read back as UTF-16 text into text. Any
        // exception in this block becomes LoadException.
        byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(key);
        try
        {
            using (System.IO.MemoryStream keyStream = new System.IO.MemoryStream(keyBytes))
            {
                System.IO.Stream stream = new System.IO.MemoryStream();
                StreamTransformer.Transform(bitmap, keyStream, ref stream);
                // Rewinding is needed because the reader starts at the stream's current position,
                // where the transform may have left it.
                stream.Seek(0L, System.IO.SeekOrigin.Begin);
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.Unicode))
                {
                    text = streamReader.ReadToEnd();
                    streamReader.Close();
                }
            }
        }
        catch (System.Exception)
        {
            string message4 = string.Empty;
            throw new LoadException(message4);
        }
        // The text must pass three checks. The code of character 16 must equal 31, from
        // DaysInMonth(2011, 12), plus the code of character 29 divided by 5 with integer division.
        // Character 8 must be character 6 minus 32, and character 0 must be 's', the first letter
        // of "string". Example: if character 29 has code 100, character 16 needs code 51. Text
        // shorter than 30 characters throws IndexOutOfRangeException.
        if (System.Convert.ToInt32(text[16]) != System.DateTime.DaysInMonth(2011, 12) + System.Convert.ToInt32(text[29]) / 5 || text[8] != text[6] - 32 || text[0] != typeof(string).Name.ToLower()[0])
        {
            string message5 = string.Empty;
            throw new LoadException(message5);
        }
        // Pending window messages are processed before the size check, which may show a message
        // box, and before the refresh timer starts.
        System.Windows.Forms.Application.DoEvents();
        this.CheckScreenSize();
        this.LogDeviceInfo();
        this.refreshTimer.Start();
        // The controller is initialized only after every check has passed. A LoadException
        // anywhere above leaves it uninitialized and the timer stopped.
        this.Controller.EnsureInitialized();
        this.Activate();
    }

    /// <summary>
    /// The same array instance, holding ten positions from 0 to 63, is passed to both toggle sets.
    /// </summary>
    private void SetupKnobTicks()
    {
        int[] ticks = new int[]
        {
            0,
            5,
            7,
            12,
            17,
            19,
            24,
            29,
            36,
            63
        };
        this.primaryToggles.TickPositions(ticks);
        this.secondaryToggles.TickPositions(ticks);
    }

    /// <summary>
    /// Size and accumulated scale are logged with the invariant culture, so the log reads the same
    /// under any locale, followed by screen details. The method only warns; nothing is resized.
    /// </summary>
    private void CheckScreenSize()
    {
        Dordarix.MidiController.Service.Logger.WriteLine(this, string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResolver.ResolveString(-1191077945), new object[]
        {
            this.Size,
            this.scaleFactor
        }));
        Dordarix.MidiController.Service.Logger.WriteLine(this, System.Diagnostics.TraceLevel.Info, DiagnosticReport.GetScreenInfo(this));
        bool tooSmallMinimum;
        // The form counts as too small when its minimum size falls below minimumBaseSize in either dimension.
        // It also counts when it is larger than the screen that holds it.
        if (this.MinimumSize.Width >= this.minimumBaseSize.Width)
        {
            System.Drawing.Size minimumSize = this.MinimumSize;
            tooSmallMinimum = (minimumSize.Height < this.minimumBaseSize.Height);
        }
        else
        {
            tooSmallMinimum = true;
        }
        System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.FromControl(this).Bounds;
        // Example: a form 1600 pixels wide on a screen 1440 pixels wide counts as too large for
        // its screen.
        bool tooSmallScreen = bounds.Width < this.Width || bounds.Height < this.Height;
        if (tooSmallMinimum || tooSmallScreen)
        {
            // The warning, formatted with minimumBaseSize, goes both to the log at Error level and
            // to a modal message box with an OK button.
            string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResolver.ResolveString(-1191077998), new object[]
            {
                this.minimumBaseSize
            });
            Dordarix.MidiController.Service.Logger.WriteLine(this, System.Diagnostics.TraceLevel.Error, text);
            System.Windows.Forms.MessageBox.Show(text, StringResolver.ResolveString(-1191098346), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }
    }

    private void LogDeviceInfo()
    {
        string value = DiagnosticReport.GetDeviceInfo();
        // The device report is prefixed by a newline so it starts on its own line, and it is
        // written at TraceLevel.Off.
        Dordarix.MidiController.Service.Logger.WriteLine(this, System.Diagnostics.TraceLevel.Off, System.Environment.NewLine + value);
    }

    protected override void OnActivated(System.EventArgs e)
    {
        base.OnActivated(e);
        // statusLine is created in OnLoad, so it must already exist when activation reaches this
        // call.
        this.statusLine.MarkClearRequired();
    }

    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // scaleFactor gathers every scale factor applied to the form, so repeated scaling compounds. Two
        // scalings by 1.5 each leave a factor of 2.25.
        this.scaleFactor = new System.Drawing.SizeF(this.scaleFactor.Width * factor.Width, this.scaleFactor.Height * factor.Height);
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);
        // The badge is loaded from paint itself, so it becomes available on the first paint that
        // needs it.
        this.LoadBadge();
        if (this.backgroundImage != null)
        {
            // The badge's bottom-right corner is anchored at (1216, 65) in design units, and both
            // the corner and the badge size are multiplied by the scale in scaleFactor. With a scale of
            // 1.25, the corner lands at (1520, 81).
            System.Drawing.Point location = new System.Drawing.Point((int)(1216f * this.scaleFactor.Width), (int)(65f * this.scaleFactor.Height));
            int width = (int)((float)this.backgroundImage.Width * this.scaleFactor.Width);
            int height = (int)((float)this.backgroundImage.Height * this.scaleFactor.Height);
            location.X -= width;
            location.Y -= height;
            e.Graphics.DrawImage(this.backgroundImage, new System.Drawing.Rectangle(location.X, location.Y, width, height));
        }
        if (this.pendingImage != this.lastImage)
        {
            this.pendingImage = this.lastImage;
        }
    }

    private void LoadBadge()
    {
        // The file is read only once: skip the work when the badge is already loaded or when backgroundFlags
        // is zero. Because this runs from OnPaint, a LoadException thrown here surfaces during
        // painting.
        if (this.backgroundImage != null || this.backgroundFlags == 0)
        {
            return;
        }
        // DaysInMonth(1968, 12) is 31, so hashLength is 32, the SHA-256 digest size, taken from
        // the end of the file as in OnLoad.
        int hashLength = System.DateTime.DaysInMonth(1968, 12) + 1;
        byte[] nameBytes;
        string fileName;
        byte[] fileBytes;
        string value;
        try
        {
            ConfigForm.ByteMapper mapper = new ConfigForm.ByteMapper();
            // Offset becomes 31 + 8 = 39. Each name byte passes through mapper.Map, and the result
            // is read as ASCII for the file name.
            mapper.Offset = System.DateTime.DaysInMonth(1969, 12) + 8;
            nameBytes = new byte[]
            {
                159,
                151,
                147,
                150,
                153,
                140,
                153,
                85,
                147,
                144,
                138
            };
            fileName = System.Text.Encoding.ASCII.GetString(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Select<byte, byte>(nameBytes, new System.Func<byte, byte>(mapper.Map))));
            fileBytes = FileLoader.ReadFile(System.IO.Path.Combine(System.Windows.Forms.Application.CommonAppDataPath, fileName));
            this.lastImage = this.pendingImage;
        }
        catch (System.Exception)
        {
            value = string.Empty;
            throw new LoadException(value);
        }
        byte[] storedHash = new byte[hashLength];
        System.Array.Copy(fileBytes, fileBytes.Length - hashLength, storedHash, 0, hashLength);
        byte[] payload = new byte[fileBytes.Length - hashLength];
        System.Array.Copy(fileBytes, 0, payload, 0, payload.Length);
        byte[] computedHash = null;
        System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();
        try
        {
            computedHash = sha256.ComputeHash(payload);
            sha256.Clear();
        }
        finally
        {
            ((System.IDisposable)sha256).Dispose();
        }
        if (this.lastImage != this.pendingImage)
        {
            this.lastImage = this.pendingImage;
        }
        // A digest mismatch throws LoadException and leaves backgroundImage null, so the next
        // paint runs this load again.
        if (!HashVerifier.Matches(storedHash, computedHash))
        {
            string value3 = string.Empty;
            throw new LoadException(value3);
        }
        try
        {
            // This payload is just a four-byte length followed directly by that many image bytes,
            // with no skipped section. Example: a header of 5000 copies payload bytes 4 through
            // 5003. A length larger than the payload makes Array.Copy throw, which also becomes
            // LoadException.
            byte[] header = new byte[4];
            System.Array.Copy(payload, header, 4);
            int imageLength = System.BitConverter.ToInt32(header, 0);
            byte[] imageBytes = new byte[imageLength];
            System.Array.Copy(payload, 4, imageBytes, 0, imageLength);
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageBytes))
            {
                // backgroundImage is assigned only after the whole image decodes, so a failure
                // leaves it null.
                this.backgroundImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(memoryStream);
                memoryStream.Close();
            }
        }
        catch (System.Exception)
        {
            string value4 = string.Empty;
            throw new LoadException(value4);
        }
    }

    /// <summary>
    /// Boxes 01 to 08 take fixed lists of shapes, modes, rate, level and curve values. The odd
    /// boxes 09 to 47 take source values, and the even boxes 10 to 48 take destination values,
    /// twenty of each.
    /// </summary>
    private void PopulateSelectors()
    {
        System.Resources.ResourceManager resourceManager = LocalizedResources.GetResourceManager();
        this.valueBox01.Populate(ModulationEnums.GetShapeValues(), resourceManager);
        this.valueBox02.Populate(ModulationEnums.GetShapeValues(), resourceManager);
        this.valueBox03.Populate(ModulationEnums.GetModeValues(), resourceManager);
        this.valueBox04.Populate(ModulationEnums.GetModeValues(), resourceManager);
        this.valueBox05.Populate(ModulationEnums.GetRateValues(), resourceManager);
        this.valueBox06.Populate(ModulationEnums.GetLevelValues(), resourceManager);
        this.valueBox07.Populate(ModulationEnums.GetCurveValues(), resourceManager);
        this.valueBox08.Populate(ModulationEnums.GetShapeValues(), resourceManager);
        this.valueBox09.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox11.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox13.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox15.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox17.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox19.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox21.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox23.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox25.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox27.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox29.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox31.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox33.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox35.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox37.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox39.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox41.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox43.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox45.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox47.Populate(ModulationEnums.GetSourceValues(), resourceManager);
        this.valueBox10.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox12.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox14.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox16.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox18.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox20.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox22.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox24.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox26.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox28.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox30.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox32.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox34.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox36.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox38.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox40.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox42.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox44.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox46.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
        this.valueBox48.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
    }

    protected override void OnShutdown()
    {
        // The refresh timer is stopped before base shutdown, so no further ticks are raised while
        // the base class tears down.
        this.refreshTimer.Enabled = false;
        this.refreshTimer.Stop();
        base.OnShutdown();
    }

    protected override void AttachController()
    {
        // The base attach runs first. Five handlers follow, added through overloads of
        // AddModulationChangedHandler, one per event argument type: snapshots, patch changes, page
        // selections, sequence changes and status.
        base.AttachController();
        ((SynthMatrixController)this.Controller).AddModulationChangedHandler(new System.EventHandler<PresetSnapshotArgs>(this.OnPresetSnapshot));
        ((SynthMatrixController)this.Controller).AddModulationChangedHandler(new System.EventHandler<PatchChangeArgs>(this.OnPatchChanged));
        ((SynthMatrixController)this.Controller).AddModulationChangedHandler(new System.EventHandler<RadioSelectionArgs>(this.OnRadioSelection));
        ((SynthMatrixController)this.Controller).AddModulationChangedHandler(new System.EventHandler<SequenceChangeArgs>(this.OnSequenceChanged));
        ((SynthMatrixController)this.Controller).AddModulationChangedHandler(new System.EventHandler<StatusArgs>(this.OnStatusChanged));
    }

    protected override void DetachController()
    {
        // Removal uses fresh delegates. Delegates compare equal by target and method, so each one
        // matches the handler added in AttachController.
        base.DetachController();
        ((SynthMatrixController)this.Controller).RemoveModulationChangedHandler(new System.EventHandler<PresetSnapshotArgs>(this.OnPresetSnapshot));
        ((SynthMatrixController)this.Controller).RemoveModulationChangedHandler(new System.EventHandler<PatchChangeArgs>(this.OnPatchChanged));
        ((SynthMatrixController)this.Controller).RemoveModulationChangedHandler(new System.EventHandler<RadioSelectionArgs>(this.OnRadioSelection));
        ((SynthMatrixController)this.Controller).RemoveModulationChangedHandler(new System.EventHandler<SequenceChangeArgs>(this.OnSequenceChanged));
        ((SynthMatrixController)this.Controller).RemoveModulationChangedHandler(new System.EventHandler<StatusArgs>(this.OnStatusChanged));
    }

    /// <summary>
    /// Replays each snapshot value through OnParameterChanged, so paged values reach controls only
    /// for checked pages. Each modulation row, counted from zero, then fills the selectors whose
    /// names end in row + 1; row 0 uses the selectors numbered 1.
    /// </summary>
    private void OnPresetSnapshot(object sender, PresetSnapshotArgs args)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, int> parameter in args.GetValues())
        {
            this.OnParameterChanged(this, new ControllerBase.ParameterChange(parameter.Key, parameter.Value));
        }
        int row = 0;
        System.Resources.ResourceManager resourceManager = LocalizedResources.GetResourceManager();
        System.Collections.Generic.List<ComboSelector> selectors = new System.Collections.Generic.List<ComboSelector>();
        foreach (IModulationSource modulation in args.GetRows())
        {
            // Controls[name] searches only the form's direct children and returns null when
            // nothing matches, which would make the following lines throw. The snapshot must not
            // hold more rows than the form has selector pairs. Only the source selector is
            // re-enabled.
            ComboSelector sourceSelector = (ComboSelector)this.Controls[StringResolver.ResolveString(-1191078807) + (row + 1).ToString()];
            sourceSelector.Enabled = true;
            ComboSelector destinationSelector = (ComboSelector)this.Controls[StringResolver.ResolveString(-1191078890) + (row + 1).ToString()];
            // Each selector's BeginUpdate is paired with EndSelectorUpdate, which runs for all
            // collected selectors together once every row is filled.
            sourceSelector.BeginUpdate();
            sourceSelector.Populate(ModulationEnums.GetSourceValues(), resourceManager);
            sourceSelector.Value = (int)modulation.Source;
            selectors.Add(sourceSelector);
            destinationSelector.BeginUpdate();
            destinationSelector.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
            destinationSelector.Value = (int)modulation.Destination;
            selectors.Add(destinationSelector);
            row++;
        }
        selectors.ForEach(ConfigForm.EndSelectorUpdate);
        // The status line is refreshed once, after all values and selectors are set.
        this.statusLine.Refresh();
    }

    private void OnPatchChanged(object sender, PatchChangeArgs args)
    {
        // Control names use GetRow() as given, with no offset added, unlike the zero-based counter
        // in OnPresetSnapshot.
        string amountName = StringResolver.ResolveString(-1191078906) + args.GetRow().ToString();
        string quantizeName = StringResolver.ResolveString(-1191078854) + args.GetRow().ToString();
        string sourceName = StringResolver.ResolveString(-1191078807) + args.GetRow().ToString();
        string destinationName = StringResolver.ResolveString(-1191078890) + args.GetRow().ToString();
        ControllerBase.ParameterChange change = null;
        // An amount change replays the amount value, and a depth change replays the quantize
        // value. Adding a row, or changing its source or destination, repopulates both selectors,
        // sets their values and replays both amount and quantize. Any other mode changes no
        // control.
        switch (args.GetMode())
        {
            case UpdateKind.AmountChanged:
                change = new ControllerBase.ParameterChange(amountName, args.GetModulation().Amount);
                this.OnParameterChanged(this, change);
                break;
            case UpdateKind.DepthChanged:
                change = new ControllerBase.ParameterChange(quantizeName, args.GetModulation().Quantize);
                this.OnParameterChanged(this, change);
                break;
            case UpdateKind.Added:
            case UpdateKind.SourceChanged:
            case UpdateKind.DestinationChanged:
            {
                ComboSelector sourceSelector = (ComboSelector)this.Controls[sourceName];
                ComboSelector destinationSelector = (ComboSelector)this.Controls[destinationName];
                System.Resources.ResourceManager resourceManager = LocalizedResources.GetResourceManager();
                sourceSelector.Populate(ModulationEnums.GetSourceValues(), resourceManager);
                destinationSelector.Populate(ModulationEnums.GetDestinationValues(), resourceManager);
                sourceSelector.Value = (int)args.GetModulation().Source;
                destinationSelector.Value = (int)args.GetModulation().Destination;
                change = new ControllerBase.ParameterChange(amountName, args.GetModulation().Amount);
                this.OnParameterChanged(this, change);
                change = new ControllerBase.ParameterChange(quantizeName, args.GetModulation().Quantize);
                this.OnParameterChanged(this, change);
                break;
            }
        }
        // Runs for every mode, passing the changed modulation together with false.
        this.statusLine.RefreshFromModulation(args.GetModulation(), false);
    }

    /// <summary>
    /// Checks the named page button, then runs the handler for the page family its name starts
    /// with; the first matching prefix wins. A name missing from radioButtonsByName is ignored.
    /// Each handler receives the button as sender and null event arguments.
    /// </summary>
    private void OnRadioSelection(object sender, RadioSelectionArgs args)
    {
        string key = args.GetPageName();
        System.Windows.Forms.RadioButton radioButton = null;
        if (this.radioButtonsByName.TryGetValue(key, out radioButton))
        {
            radioButton.Checked = true;
            if (key.StartsWith(StringResolver.ResolveString(-1191078866)))
            {
                this.OnPageOneSelected(radioButton, null);
                return;
            }
            if (key.StartsWith(StringResolver.ResolveString(-1191097840)))
            {
                this.OnPageTwoSelected(radioButton, null);
                return;
            }
            if (key.StartsWith(StringResolver.ResolveString(-1191078696)))
            {
                this.OnPageThreeSelected(radioButton, null);
                return;
            }
            if (key.StartsWith(StringResolver.ResolveString(-1191078715)))
            {
                this.OnPageFourSelected(radioButton, null);
            }
        }
    }
}
