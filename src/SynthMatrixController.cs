/*
 * Drives a synthesizer over MIDI: it keeps a ModMatrixEditor model in step with the device, sends
 * patches, program changes, page selects and display text as SysEx, and turns incoming controller
 * and synth messages into model edits and events. Edits made through the SetParameter methods mark
 * model parameters dirty, and RunPollingLoop later sends at most one of them per cycle; edits made
 * on the device arrive in HandleSynthSysex, which parses the SysEx and updates the model and
 * panelState. panelState holds the screen and page the device is believed to show, and both
 * directions read and write it to resolve page-relative offsets. transferState is armed by the
 * Start*Transfer methods before a dump request and filled by HandleTransferMessage as replies
 * arrive, which writes the data to disk once 100 items have been collected. ImportBundle and
 * SavePatchFile verify a hashed data file and an image embedded in it before they load or save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Dordarix.MidiController.Service;

internal sealed class SynthMatrixController : ControllerBase
{
    /// <summary>
    /// Two fixed SysEx requests sent before every display-text write. They are built once in the
    /// static constructor, so their byte 3 reflects SynthTypeIsMatrix12 as it stood at type
    /// initialisation, unlike SendDisplayText and SendDumpRequest, which read the setting on each
    /// call.
    /// </summary>
    private static readonly SysExBytes SyxUserMessageRequestPart0;
    private static readonly SysExBytes SyxUserMessageRequestPart1;

    /// <summary>
    /// Screen and page the device panel is believed to show. It is written by SendPageSelect,
    /// SendProgramSelect, incoming page-select SysEx and RunPollingLoop, and read to resolve
    /// page-relative parameter offsets and modulation destinations.
    /// </summary>
    private PageStateTracker panelState = new PageStateTracker();
    /// <summary>
    /// Cleared by the first EnsureInitialized call, so the program sync there happens once per
    /// instance.
    /// </summary>
    private bool firstInitialization = true;
    /// <summary>
    /// Capture state for a dump in progress: active flag, mode, target path, and the patches and
    /// messages HandleTransferMessage has collected so far.
    /// </summary>
    private TransferState transferState = new TransferState();
    /// <summary>
    /// Name of the last touched control, used by IsSameGroupChange and ApplyLinkedValue. Those
    /// methods read its Length, so it must not be null once the constructor has run.
    /// </summary>
    private string lastControlName;

    /// <summary>
    /// Private events; subscribers attach through the overloads of AddModulationChangedHandler,
    /// which are told apart only by the handler's argument type.
    /// </summary>
    private event EventHandler<PresetSnapshotArgs> PresetSnapshotChanged;
    private event EventHandler<RadioSelectionArgs> RadioSelectionChanged;
    private event EventHandler<PatchChangeArgs> PatchChanged;
    private event EventHandler<SequenceChangeArgs> SequenceChanged;
    private event EventHandler<StatusArgs> StatusChanged;

    public SynthMatrixController()
    {
        // Sets lastControlName to empty before any cache method can read it.
        ResetCache();
    }

    static SynthMatrixController()
    {
        // F0 and F7 are the standard SysEx start and end bytes. Byte 3 is replaced below. The last
        // data byte, 0x00 here and 0x02 in part1, is the only difference between the two requests.
        byte[] part0 = new byte[] { 0xF0, 0x10, 0x02, 0x00, 0x00, 0xF7 };
        part0[3] = SettingsStore.GetSettings().SynthTypeIsMatrix12 ? (byte)0x06 : (byte)0x05;
        SyxUserMessageRequestPart0 = new SysExBytes(part0);

        byte[] part1 = new byte[] { 0xF0, 0x10, 0x02, 0x00, 0x02, 0xF7 };
        part1[3] = SettingsStore.GetSettings().SynthTypeIsMatrix12 ? (byte)0x06 : (byte)0x05;
        SyxUserMessageRequestPart1 = new SysExBytes(part1);
    }

    public override Patch CreatePatch()
    {
        // Returns a new ModMatrixEditor. The casts of Model to ModMatrixEditor throughout this
        // class throw InvalidCastException if Model is any other Patch type.
        return new ModMatrixEditor();
    }

    /// <summary>
    /// Loads a bundle only after a data file in the common application data folder passes three
    /// stages: its trailing SHA-256 digest matches, its embedded image decodes, and text extracted
    /// from that image passes three character tests. A failing stage throws LoadException with an
    /// empty message, but some malformed inputs hit index or size errors outside the try blocks and
    /// throw those instead.
    /// </summary>
    public void ImportBundle(string bundleFileName)
    {
        byte[] basDecodedFxFileContents;
        string strErrorMessage;

        try
        {
            // Each byte is halved by CalculateAXFXDataChecksum, and the result is read as ASCII to
            // form the file name under CommonAppDataPath.
            byte[] basEncodedFileName = new byte[] { 240, 224, 216, 222, 228, 202, 228, 92, 216, 210, 198 };
            string strFileName = Encoding.ASCII.GetString(basEncodedFileName.Select<byte, byte>(CalculateAXFXDataChecksum).ToArray());
            basDecodedFxFileContents = FileLoader.LoadEncodedFileContents(Path.Combine(System.Windows.Forms.Application.CommonAppDataPath, strFileName));
        }
        catch
        {
            // Any failure to build the name or read the file, a missing file included, ends here,
            // and the original exception is discarded.
            strErrorMessage = String.Empty;
            throw new LoadException(strErrorMessage);
        }

        // 31 days in December plus one gives 32, the length in bytes of a SHA-256 digest, so the
        // file's last 32 bytes are taken as the expected hash of everything before them.
        int numberOfDaysInYear = DateTime.DaysInMonth(2001, 12) + 1;
        byte[] basSignature = new byte[numberOfDaysInYear];
        // A file shorter than 32 bytes makes the source index negative, and Array.Copy throws
        // before the hash check.
        Array.Copy(basDecodedFxFileContents, basDecodedFxFileContents.Length - numberOfDaysInYear, basSignature, 0, numberOfDaysInYear);
        byte[] basDecryptedFxFileContents = new byte[basDecodedFxFileContents.Length - numberOfDaysInYear];
        Array.Copy(basDecodedFxFileContents, 0, basDecryptedFxFileContents, 0, basDecryptedFxFileContents.Length);
        byte[] ComputedSHA256 = null;

        using (SHA256Managed sha256 = new SHA256Managed())
        {
            ComputedSHA256 = sha256.ComputeHash(basDecryptedFxFileContents);
            sha256.Clear();
        }

        // The digest covers only the bytes before the trailer; a mismatch throws LoadException.
        if (!HashVerifier.CompareByteArrays(ComputedSHA256, basSignature))
        {
            strErrorMessage = String.Empty;
            throw new LoadException(strErrorMessage);
        }

        // Body layout: a 4-byte length L read with BitConverter in machine byte order, then L
        // bytes this method skips, then the image bytes to the end. For example, a 1,004-byte body
        // with L = 200 leaves 800 image bytes starting at offset 204.
        byte[] basLengthOfTranslationTable = new byte[4];
        Array.Copy(basDecryptedFxFileContents, basLengthOfTranslationTable, 4);
        int lengthTranslationArray = BitConverter.ToInt32(basLengthOfTranslationTable, 0);

        int lengthREsourceFile = basDecryptedFxFileContents.Length - lengthTranslationArray - 4;
        byte[] basEncodedResxFile = new byte[lengthREsourceFile];

        Array.Copy(basDecryptedFxFileContents, 4 + lengthTranslationArray, basEncodedResxFile, 0, lengthREsourceFile);

        System.Drawing.Bitmap signatureImage;
        try
        {
            using (MemoryStream msResx = new MemoryStream(basEncodedResxFile))
            {
                // Any decode failure, including an image the Bitmap cast rejects, is turned into
                // LoadException by the catch below.
                signatureImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(msResx);
                msResx.Close();
            }
        }
        catch (Exception)
        {
            strErrorMessage = String.Empty;
            throw new LoadException(strErrorMessage);
        }

        // Fifty one-character strings. Only one of them, chosen by the loop below, is used as the
        // key passed to ExtractResourceFromImage.
        string[] p = new string[50];
        p[00] = "r";
        p[01] = "v";
        p[02] = "i";
        p[03] = "n";
        p[04] = "k";
        p[05] = "e";
        p[06] = "@";
        p[07] = "r";
        p[08] = "f";
        p[09] = "l";
        p[10] = "e";
        p[11] = "t";
        p[12] = "d";
        p[13] = "k";
        p[14] = "v";
        p[15] = "d";
        p[16] = "n";
        p[17] = "f";
        p[18] = "j";
        p[19] = "g";
        p[20] = "h";
        p[21] = "o";
        p[22] = "m";
        p[23] = "n";
        p[24] = "d";
        p[25] = "r";
        p[26] = "u";
        p[27] = "g";
        p[28] = "u";
        p[29] = "e";
        p[30] = "o";
        p[31] = "b";
        p[32] = "v";
        p[33] = "t";
        p[34] = "u";
        p[35] = "o";
        p[36] = "g";
        p[37] = "t";
        p[38] = "b";
        p[39] = "o";
        p[40] = "p";
        p[41] = "v";
        p[42] = "p";
        p[43] = "u";
        p[44] = "e";
        p[45] = "f";
        p[46] = "u";
        p[47] = "s";
        p[48] = "a";
        p[49] = "t";

        // prop is drawn from 25 to 48, since the upper bound of Random.Next is exclusive.
        Random random = new Random((int)DateTime.Now.Ticks);
        Int32 prop = random.Next(25, 49);
        double offset = 0.37;
        double h = 3;
        bool jump = false;
        int i = 0;
        string gh = null;

        // h grows by 37% per pass, so its floors run 4, 5, 7, 10, 14, 19, 27, 37, 51, and i keeps
        // the last floor not above prop. Traced through: prop 25 or 26 selects p[19], 27 to 36
        // selects p[27], and 37 to 48 selects p[37], so the random draw only picks among those
        // three entries.
        while (!jump)
        {
            h += offset * h;
            int th = (int)Math.Floor(h);

            if (th > prop)
            {
                gh = p[i];
                jump = true;
            }
            else i = th;
        }

        string ghg = null;
        // The key goes to ExtractResourceFromImage as UTF-16 bytes in a stream, and the extracted
        // output is read back with the same encoding.
        byte[] p3 = Encoding.Unicode.GetBytes(gh);

        try
        {
            using (MemoryStream h4 = new MemoryStream(p3))
            {
                // h0 is passed by ref, so ExtractResourceFromImage may replace it. It is rewound
                // afterwards so that ReadToEnd starts at the first byte rather than where writing
                // stopped.
                Stream h0 = new MemoryStream();
                StreamTransformer.ExtractResourceFromImage(signatureImage, h4, ref h0);
                h0.Seek(0, SeekOrigin.Begin);

                using (StreamReader h1 = new StreamReader(h0, Encoding.Unicode))
                {
                    ghg = h1.ReadToEnd();
                    h1.Close();
                }
            }
        }
        catch (Exception)
        {
            String msg = String.Empty;
            throw new LoadException(msg);
        }

        // Three tests on the extracted text. First, the code of character 16 must equal 31 plus
        // the code of character 29 divided by 5 with integer division; if character 29 is '2'
        // (code 50), that is 41. Second, character 8 must be character 6 moved down by 32, as 'Q'
        // (81) is from 'q' (113). Third, character 0 must be the first letter of "string". Text
        // shorter than 30 characters throws IndexOutOfRangeException here rather than
        // LoadException.
        if (Convert.ToInt32(ghg[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(ghg[29]) / 5 ||
            ghg[8] != (ghg[6] - 32) || ghg[0] != (typeof(String).Name.ToLower()[0]))
        {
            String msg = String.Empty;
            throw new LoadException(msg);
        }

        // The bundle itself is read only after every test passes, through LoadFromFile, which also
        // sends it to the device. ResetCache then clears the linked-control memory.
        PatchReader objLoader = new BundleReader();
        LoadFromFile(bundleFileName, objLoader);
        ResetCache();
    }

    /// <summary>
    /// Writes each patch from a bundle to its own uniquely named sysex file in folder, and
    /// returns the same patches to the caller.
    /// </summary>
    public override IEnumerable<Tuple<string, Patch>> ExtractBundleToDirectory(string bundleFileName, string folder)
    {
        // Both paths must already exist; nothing is created here.
        if (!File.Exists(bundleFileName) || !Directory.Exists(folder))
        {
            throw new AppException("The specified arguments are incorrect or missing, or do not represent a file or a folder.");
        }

        BundleReader loader = new BundleReader();

        // All patches are read before any file is written, so a bundle that fails to load leaves
        // the folder untouched.
        ICollection<Tuple<string, Patch>> patches = loader.LoadMulti(bundleFileName);

        SysexFileFormat writer = new SysexFileFormat();

        foreach (Tuple<string, Patch> tuple in patches)
        {
            // Each file name is derived from the patch's own name (Item1) through
            // GenerateUniqueFileName with the default extension.
            string fileName = FileNameHelper.GenerateUniqueFileName(tuple.Item1, FileNameHelper.DefaultExtension, folder);

            writer.Save(Path.Combine(folder, fileName), tuple.Item2);
        }

        return patches;
    }

    /// <summary>
    /// Starts a dump request whose replies HandleTransferMessage collects. After 100 patches, each
    /// patch is written as a separate file into folder.
    /// </summary>
    internal void StartDirectoryTransfer(string folder)
    {
        // Three preconditions, each throwing AppException: a connected device, an existing folder
        // and no capture already running.
        if (IsConnected == false)
            throw new AppException("Unable to export the active AX-1 bank to the recovery cassette because no AX-1 device is connected on the '" + SettingsStore.GetSettings().SynthOutputDeviceName);
        if (Directory.Exists(folder) == false)
        {
            string strError = string.Format(CultureInfo.InvariantCulture, "The folder '{0}' does not exist.", folder);
            throw new AppException(strError);
        }
        if (transferState.Active == true)
            throw new AppException("High speed import mode already active, cannot initiate export operation");

        // Receive threads are started and the controller initialised before the capture is armed
        // and the request sent.
        SetReceiveThreadsRunning();
        EnsureInitialized();

        // Armed before sending, so that replies arriving at once are captured rather than loaded
        // into the model.
        transferState.SetActive(folder, TransferState.TransferMode.ImportLibrary);
        try
        {
            SendDumpRequest();
        }
        catch (Exception ex)
        {
            // Disarms the capture if the request cannot be sent, so later patch dumps load
            // normally. Only the message text is kept in the AppException.
            transferState.SetActive(false);
            throw new AppException(ex.Message);
        }
    }

    /// <summary>
    /// Same sequence as StartDirectoryTransfer, but in ExportFile mode everything captured goes
    /// into one file at strFileName.
    /// </summary>
    internal void StartFileTransfer(string strFileName)
    {
        if (transferState.Active == true)
            throw new AppException("High speed import mode already active, cannot initiate export operation");

        SetReceiveThreadsRunning();
        EnsureInitialized();

        transferState.SetActive(strFileName, TransferState.TransferMode.ExportFile);
        try
        {
            SendDumpRequest();
        }
        catch (Exception ex)
        {
            transferState.SetActive(false);
            throw new AppException(ex.Message);
        }
    }

    /// <summary>
    /// Splits the file into messages with StreamEnumeratorBase, sends them one by one with a 150 ms
    /// gap, then re-applies the active program. Any failure, including one thrown by the progress
    /// callback, becomes an AppException naming the file.
    /// </summary>
    internal void SendFileWithProgress(string fileName, Action<int, int> progress)
    {
        if (!File.Exists(fileName))
            throw new AppException("The specified file does not exist: " + fileName);

        try
        {
            using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read)))
            {
                StreamEnumeratorBase splitter = new StreamEnumeratorBase(reader.BaseStream);
                // The whole file is split into a list first, so the total is known before the
                // first send.
                List<byte[]> messages = new List<byte[]>(splitter);
                reader.Close();

                int total = messages.Count;
                int current = 0;
                foreach (byte[] message in messages)
                {
                    Send(new SysExBytes(message));
                    // progress is called after each send with the count before it is incremented,
                    // so 3 messages report 0/3, 1/3 and 2/3, and total/total is never reported.
                    progress(current, total);
                    Thread.Sleep(150);
                    current++;
                }

                ApplyProgram(ActiveProgramNumber);
            }
        }
        catch (Exception exception)
        {
            throw new AppException(string.Format(CultureInfo.InvariantCulture,
                "The specified file '{0}' is invalid, unreadable or not correctly formatted for this synthesizer. Check your file and try again.\n\nDetailed error message: {1}",
                fileName, exception.Message, exception));
        }
    }

    /// <summary>
    /// Same licence checks as ImportBundle, but the patch is then written to the file through
    /// SysexFileFormat via SaveToFile.
    /// </summary>
    public void SavePatchFile(string fileName)
    {
        byte[] basDecodedVsitFileContents;
        String msg;

        try
        {
            byte[] basEncodedFileName = new byte[] { 240, 224, 216, 222, 228, 202, 228, 92, 216, 210, 198 };
            // ReverseDataChecksum halves each byte exactly as CalculateAXFXDataChecksum does, so
            // the same file is read as in ImportBundle.
            string strFileName = Encoding.ASCII.GetString(basEncodedFileName.Select<byte, byte>(ReverseDataChecksum).ToArray());
            basDecodedVsitFileContents = FileLoader.LoadEncodedFileContents(Path.Combine(System.Windows.Forms.Application.CommonAppDataPath, strFileName));
        }
        catch
        {
            msg = string.Empty;
            throw new LoadException(msg);
        }

        // Same 32-byte digest trailer and body layout as in ImportBundle.
        int numberOfDaysInYear = DateTime.DaysInMonth(2001, 12) + 1;
        byte[] basSignature = new byte[numberOfDaysInYear];
        Array.Copy(basDecodedVsitFileContents, basDecodedVsitFileContents.Length - numberOfDaysInYear, basSignature, 0, numberOfDaysInYear);
        byte[] basDecryptedVsitFileContents = new byte[basDecodedVsitFileContents.Length - numberOfDaysInYear];
        Array.Copy(basDecodedVsitFileContents, 0, basDecryptedVsitFileContents, 0, basDecryptedVsitFileContents.Length);
        byte[] ComputedSHA256 = null;

        using (SHA256Managed sha256 = new SHA256Managed())
        {
            ComputedSHA256 = sha256.ComputeHash(basDecryptedVsitFileContents);
            sha256.Clear();
        }

        if (!HashVerifier.CompareByteArrays(ComputedSHA256, basSignature))
        {
            msg = String.Empty;
            throw new LoadException(msg);
        }

        byte[] basLengthOfTranslationTable = new byte[4];
        Array.Copy(basDecryptedVsitFileContents, basLengthOfTranslationTable, 4);
        int lengthTranslationArray = BitConverter.ToInt32(basLengthOfTranslationTable, 0);
        int lengthREsourceFile = basDecryptedVsitFileContents.Length - lengthTranslationArray - 4;
        byte[] basEncodedResxFile = new byte[lengthREsourceFile];
        Array.Copy(basDecryptedVsitFileContents, 4 + lengthTranslationArray, basEncodedResxFile, 0, lengthREsourceFile);

        System.Drawing.Bitmap signatureImage;
        try
        {
            using (MemoryStream msResx = new MemoryStream(basEncodedResxFile))
            {
                signatureImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(msResx);
                msResx.Close();
            }
        }
        catch (Exception)
        {
            msg = String.Empty;
            throw new LoadException(msg);
        }

        string[] p = new string[50];
        p[00] = "r";
        p[01] = "v";
        p[02] = "i";
        p[03] = "n";
        p[04] = "k";
        p[05] = "e";
        p[06] = "@";
        p[07] = "r";
        p[08] = "f";
        p[09] = "l";
        p[10] = "e";
        p[11] = "t";
        p[12] = "d";
        p[13] = "k";
        p[14] = "v";
        p[15] = "d";
        p[16] = "n";
        p[17] = "f";
        p[18] = "j";
        p[19] = "g";
        p[20] = "h";
        p[21] = "o";
        p[22] = "m";
        p[23] = "n";
        p[24] = "d";
        p[25] = "r";
        p[26] = "u";
        p[27] = "g";
        p[28] = "u";
        p[29] = "e";
        p[30] = "o";
        p[31] = "b";
        p[32] = "v";
        p[33] = "t";
        p[34] = "u";
        p[35] = "o";
        p[36] = "g";
        p[37] = "t";
        p[38] = "b";
        p[39] = "o";
        p[40] = "p";
        p[41] = "v";
        p[42] = "p";
        p[43] = "u";
        p[44] = "e";
        p[45] = "f";
        p[46] = "u";
        p[47] = "s";
        p[48] = "a";
        p[49] = "t";

        // Same key selection as in ImportBundle: one of p[19], p[27] or p[37].
        Random random = new Random((int)DateTime.Now.Ticks);
        Int32 prop = random.Next(25, 49);
        double offset = 0.37;
        double h = 3;
        bool jump = false;
        int i = 0;
        string gh = null;

        while (!jump)
        {
            h += offset * h;
            int th = (int)Math.Floor(h);

            if (th > prop)
            {
                gh = p[i];
                jump = true;
            }
            else i = th;
        }

        string ghg = null;
        byte[] p3 = Encoding.Unicode.GetBytes(gh);

        try
        {
            using (MemoryStream h4 = new MemoryStream(p3))
            {
                Stream h0 = new MemoryStream();
                StreamTransformer.ExtractResourceFromImage(signatureImage, h4, ref h0);
                h0.Seek(0, SeekOrigin.Begin);

                using (StreamReader h1 = new StreamReader(h0, Encoding.Unicode))
                {
                    ghg = h1.ReadToEnd();
                    h1.Close();
                }
            }
        }
        catch (Exception)
        {
            msg = String.Empty;
            throw new LoadException(msg);
        }

        if (Convert.ToInt32(ghg[16]) != DateTime.DaysInMonth(2011, 12) + Convert.ToInt32(ghg[29]) / 5 ||
            ghg[8] != (ghg[6] - 32) || ghg[0] != (typeof(String).Name.ToLower()[0]))
        {
            msg = String.Empty;
            throw new LoadException(msg);
        }

        // Only after all checks pass is the current model written to fileName in SysEx format.
        PatchFileFormat loader = new SysexFileFormat();
        SaveToFile(fileName, loader);
        ResetCache();
    }

    public override void LoadFromFile(string fileName, PatchReader loader)
    {
        // When SmartAllNotesOff is set, held notes are silenced before the patch changes.
        if (SettingsStore.GetSettings().SmartAllNotesOff)
            SendAllNotesOff();

        SetReceiveThreadsRunning();
        EnableViewEdits(false);

        // The loader fills Model in place. The program index is then aligned with the bank index
        // read from the file, and the patch is sent to that program and announced through
        // PresetSnapshotChanged.
        loader.Load(fileName, Model);
        ((ModMatrixEditor)Model).SetProgramIndex(((ModMatrixEditor)Model).GetBankIndex());
        SendPatchAndNotify(((ModMatrixEditor)Model).GetBankIndex());

        // Clearing the dirty flags stops RunPollingLoop from resending, one by one, the values the
        // whole-patch SysEx has just delivered.
        foreach (Parameter p in Model.GetAllParameters().Values)
            p.SetDirty(false);

        EnableViewEdits(true);
        // On the first call this also performs the one-time program sync in EnsureInitialized.
        EnsureInitialized();
    }

    /// <summary>
    /// Randomizes the model, keeping the values the settings give, renames it, and sends the result
    /// the same way LoadFromFile does.
    /// </summary>
    public override void Randomize(Dictionary<string, string> settings)
    {
        if (SettingsStore.GetSettings().SmartAllNotesOff)
            SendAllNotesOff();

        SetReceiveThreadsRunning();
        // Forgets the last touched control, so ApplyLinkedValue has nothing to copy from until a
        // new control is recorded.
        ResetCache();
        EnableViewEdits(false);

        // settings go to Model.Randomize, and the modulation matrix is then randomized separately
        // by RandomizeMatrix.
        Model.Randomize(settings);
        ((ModMatrixEditor)Model).RandomizeMatrix();
        Model.Rename("RANDOMIZED");
        ((ModMatrixEditor)Model).SetProgramIndex(((ModMatrixEditor)Model).GetBankIndex());
        SendPatchAndNotify(((ModMatrixEditor)Model).GetBankIndex());

        foreach (Parameter p in Model.GetAllParameters().Values)
            p.SetDirty(false);

        EnableViewEdits(true);
        EnsureInitialized();
    }

    public override string GetVersionLabel()
    {
        var assemblyName = System.Reflection.Assembly.GetEntryAssembly().GetName();

        // The entry assembly's major version is shown minus 2011 and floored at 0, so a major of
        // 2014 gives 3 and any major up to 2011 gives 0. Minor, build and revision pass through
        // unchanged.
        int major = (assemblyName.Version.Major - 2011);
        if (major <= 0)
            major = 0;

        return String.Format("Synthesizer: {0}.{1}.{2}.{3}", major, assemblyName.Version.Minor, assemblyName.Version.Build, assemblyName.Version.Revision);
    }

    public void SendPatchName(string patchName)
    {
        if (IsConnected)
        {
            // The display gets 80 characters: the upper-cased bank name padded or cut to exactly
            // 40, then the program text cut to 40. For patchName "pad", the second half is
            // "AUTOMATICALLY SAVED SOUND PAD" followed by 11 spaces.
            string bankName = GetActiveSoundBankName().ToUpperInvariant().PadRight(40);
            bankName = bankName.Substring(0, 40);
            string progName = "AUTOMATICALLY SAVED SOUND";
            if (String.IsNullOrEmpty(patchName) == false)
                progName = progName + " " + patchName.ToUpperInvariant();
            progName = progName.PadRight(40);
            progName = progName.Substring(0, 40);

            // The two fixed requests go out before the text, each followed by a SysexThrottleDelay
            // pause.
            Send(SyxUserMessageRequestPart0);
            Thread.Sleep(SysexThrottleDelay);
            Send(SyxUserMessageRequestPart1);
            Thread.Sleep(SysexThrottleDelay);
            SendDisplayText(String.Concat(bankName, progName));
        }
    }

    private void SendDisplayText(string text)
    {
        // Message layout: 5 header bytes, text at offsets 5 to 84 and F7 at 85, 86 bytes in all.
        // Text shorter than 80 bytes leaves zero bytes before F7, and text longer than 80 makes
        // CopyTo throw ArgumentException. Byte 3 is taken from the current settings on every call.
        var syx = new byte[86];
        var header = new byte[] { 0xF0, 0x10, 0x02, 0x00, 0x01 };
        header[3] = SettingsStore.GetSettings().SynthTypeIsMatrix12 ? (byte)0x06 : (byte)0x05;
        header.CopyTo(syx, 0);
        Encoding.ASCII.GetBytes(text.ToUpperInvariant()).CopyTo(syx, 5);
        syx[85] = 0xF7;
        Send(new SysExBytes(syx));
        Thread.Sleep(SysexThrottleDelay);
    }

    private void ScrollDisplayText(string text)
    {
        if (IsConnected)
        {
            Send(SyxUserMessageRequestPart0);
            Thread.Sleep(SysexThrottleDelay);
            Send(SyxUserMessageRequestPart1);
            Thread.Sleep(SysexThrottleDelay);

            // 81 frames. Position 0 shows 80 spaces, and each later frame moves the text one
            // column left until position 80 places it at column 0. Each frame lasts 350 ms plus
            // the throttle delay inside SendDisplayText, about 28 s plus delays in all.
            for (int position = 0; position <= 80; position++)
            {
                string line = String.Concat(string.Empty.PadLeft(80 - position), text).PadRight(80).Substring(0, 80);
                SendDisplayText(line);
                Thread.Sleep(350);
            }
        }
    }

    /// <summary>
    /// Sends the whole patch and switches the device to prog, then publishes a snapshot of all
    /// parameter values. The snapshot is raised even when no device is connected.
    /// </summary>
    private void SendPatchAndNotify(int prog)
    {
        SendPatchToProgram(prog);
        RaisePresetSnapshot();
    }

    private void Send(SysExBytes message)
    {
        // Outgoing messages are sent through these overloads, and each send raises an
        // OutputActivity status event.
        OutputDevice.Send(message);
        RaiseStatus(StatusArgs.NodeInfo.OutputActivity);
    }

    private void Send(ProgramMessage message)
    {
        OutputDevice.Send(message);
        RaiseStatus(StatusArgs.NodeInfo.OutputActivity);
    }

    private void Send(ShortMessage message)
    {
        OutputDevice.Send(message);
        RaiseStatus(StatusArgs.NodeInfo.OutputActivity);
    }

    private void SendPatchToProgram(int prog)
    {
        if (IsConnected)
        {
            // The model is serialised into one SysEx message, followed after the throttle delay by
            // a program change, and SendProgramSelect also resets the panel to MAIN page 0. When
            // disconnected nothing changes, the program index included.
            Send(new SysExBytes(((ModMatrixEditor)Model).SerializeToBytes()));
            Thread.Sleep(SysexThrottleDelay);
            SendProgramSelect(prog);
            ((ModMatrixEditor)Model).SetProgramIndex(prog);
        }
    }

    private void SendPatchRecall(int prog)
    {
        if (IsConnected)
        {
            // The program number goes in byte 5. The cast keeps only the low 8 bits, so values
            // above 255 wrap.
            byte[] syx = new byte[] { 0xF0, 0x10, 0x02, 0x00, 0x00, 0x00, 0xF7 };
            syx[5] = (byte)prog;
            SysExBytes sysexMessage = new SysExBytes(syx);
            Send(sysexMessage);
        }
    }

    private void SendDumpRequest()
    {
        // Byte 4 is 1 when SynthTypeIsMatrix12 is set and 0 otherwise. This method does not test
        // IsConnected; both transfer starters call it inside a try.
        byte[] syx = new byte[] { 0xF0, 0x10, 0x02, 0x02, 0x00, 0xF7 };
        syx[4] = SettingsStore.GetSettings().SynthTypeIsMatrix12 ? (byte)0x01 : (byte)0x00;
        SysExBytes sysexMessage = new SysExBytes(syx);
        Send(sysexMessage);
    }

    internal void SendPingSysex()
    {
        if (IsConnected)
        {
            SysExBytes syx = new SysExBytes(new byte[] { 0xF0, 0xF6, 0xF7 });
            Send(syx);
        }
    }

    internal void SendAllNotesOff()
    {
        if (IsConnected)
        {
            // Controller 0x7B (123) is the MIDI All Notes Off controller, sent on the model's
            // channel.
            ShortMessage message = new ShortMessage(StatusType.ControlChange, Model.Channel, 0x7B);
            Send(message);
        }
    }

    internal void SendQuery()
    {
        if (IsConnected)
        {
            SysExBytes syx = new SysExBytes(new byte[] { 0xF0, 0x10, 0x02, 0x0D, 0x01, 0x00, 0xF7 });
            Send(syx);
        }
    }

    internal void SendProgramSelect(int prog)
    {
        if (IsConnected)
        {
            // After a program change, the panel is forced to screen MAIN, page 0, and panelState is
            // kept in step so that later page-relative edits resolve correctly.
            Send(new ShortMessage(StatusType.ProgramChange, Model.Channel, prog));
            // Waits 100 ms after the program change before the page select goes out.
            Thread.Sleep(100);
            int screenNumber = (int)ModulationEnums.EnumPages.MAIN;
            int screenPage = 0;
            SendPageSelect(screenNumber, screenPage);
            panelState.SetCurrent(screenNumber, screenPage);
        }
    }

    public override int ActiveProgramNumber
    {
        // Reads the program index, which is kept apart from the bank index that SetCurrentProgram
        // sets.
        get { return ((ModMatrixEditor)Model).GetProgramIndex(); }
    }

    /// <summary>
    /// Only the bank index changes. Nothing is sent, and the program index stays as it was until
    /// EnsureInitialized, LoadFromFile or Randomize copies the bank index across.
    /// </summary>
    public void SetCurrentProgram(int progNum)
    {
        ((ModMatrixEditor)Model).SetBankIndex(progNum);
    }

    public override void EnsureInitialized()
    {
        if (firstInitialization)
        {
            // Cleared first, so the sync runs at most once even if ApplyProgram throws.
            firstInitialization = false;

            ModMatrixEditor model = (ModMatrixEditor)Model;

            // The bank index, for example from a loaded file or SetCurrentProgram, becomes the
            // program index and is applied to the device.
            model.SetProgramIndex(model.GetBankIndex());

            ApplyProgram(model.GetProgramIndex());
        }
        base.EnsureInitialized();
    }

    internal void IncrementProgram()
    {
        ModMatrixEditor model = (ModMatrixEditor)Model;

        // The index is read back after it is set, so ApplyProgram gets whatever value
        // SetProgramIndex stored; no bounds are applied here.
        model.SetProgramIndex(model.GetProgramIndex() + 1);
        ApplyProgram(model.GetProgramIndex());
    }

    internal void DecrementProgram()
    {
        ModMatrixEditor model = (ModMatrixEditor)Model;

        model.SetProgramIndex(model.GetProgramIndex() - 1);
        ApplyProgram(model.GetProgramIndex());
    }

    internal void SetPageFromName(string pageName)
    {
        // CASSETTE serves as the not-parsed marker. A name that fails to parse is logged as a
        // warning and leaves it in place, as does the name CASSETTE itself, and in both cases
        // nothing is sent. Enum.Parse here is case-sensitive, and numeric strings also parse.
        ModulationEnums.EnumPages selectedPage = ModulationEnums.EnumPages.CASSETTE;
        try
        {
            selectedPage = (ModulationEnums.EnumPages)Enum.Parse(typeof(ModulationEnums.EnumPages), pageName);
        }
        catch (Exception ex)
        {
            Logger.WriteLine(this, TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
        }

        // Otherwise the page already recorded in panelState is re-sent; the parsed page only
        // decides whether anything is sent.
        if (selectedPage != ModulationEnums.EnumPages.CASSETTE)
            SyncPageSelection();
    }

    internal void SyncPageSelection()
    {
        int screenNumber, screenPage;
        panelState.GetCurrent(out screenNumber, out screenPage);
        this.SendPageSelect(screenNumber, screenPage);
    }

    private void SendPageSelect(int screenNumber, int screenPage)
    {
        // Screen goes in byte 4 and page in byte 5, each cut to 8 bits. panelState is updated even
        // when disconnected, so later page-relative lookups assume the new page.
        byte[] syx = new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0x00, 0x00, 0xF7 };
        syx[4] = (byte)screenNumber;
        syx[5] = (byte)screenPage;
        SysExBytes sysexMessage = new SysExBytes(syx);
        if (IsConnected)
            Send(sysexMessage);

        panelState.SetCurrent(screenNumber, screenPage);
    }

    /// <summary>
    /// row is 1-based; 0 or a value past the row count throws.
    /// </summary>
    internal IModulationSource GetModulation(int row)
    {
        ModMatrixEditor model = (ModMatrixEditor)Model;
        return model.GetRows()[row - 1];
    }

    public override string SoundBankName
    {
        get { return base.SoundBankName; }
        set
        {
            base.SoundBankName = value;
            // The model is round-tripped through a fresh ModMatrixEditor, the copy's bytes are
            // sent, and the copy's program index is then applied.
            var copy = new ModMatrixEditor();

            copy.LoadFromBytes(((ModMatrixEditor)Model).SerializeToBytes());

            Send(new SysExBytes(copy.SerializeToBytes()));

            ApplyProgram(copy.GetProgramIndex());
        }
    }

    internal void SendPatchSelect(int prog)
    {
        // Builds the select message for prog. If connected, it then sends a copy of the patch
        // whose bank index is prog, which leaves the live model's bank index untouched, waits 100
        // ms, sends the select and applies the program.
        byte[] syx = new byte[] { 0xF0, 0x10, 0x02, 0x07, 0x00, 0xF7 };
        syx[4] = (byte)prog;
        SysExBytes selectMessage = new SysExBytes(syx);
        if (IsConnected)
        {
            ModMatrixEditor copy = new ModMatrixEditor();
            copy.LoadFromBytes(((ModMatrixEditor)Model).SerializeToBytes());
            copy.SetBankIndex(prog);
            Send(new SysExBytes(copy.SerializeToBytes()));
            Thread.Sleep(100);
            Send(selectMessage);
            ApplyProgram(prog);
        }
    }

    internal void ApplyProgram(int prog)
    {
        // Order: silence notes if configured, forget the last control, send the program change
        // (which also resets the panel to MAIN page 0), send the recall SysEx for the same
        // program, wait 100 ms, and only then record prog as the model's program index. When
        // disconnected the sends are skipped, but the index is still recorded.
        if (SettingsStore.GetSettings().SmartAllNotesOff)
            SendAllNotesOff();

        ResetCache();
        SendProgramSelect(prog);
        SendPatchRecall(prog);
        Thread.Sleep(100);
        ((ModMatrixEditor)Model).SetProgramIndex(prog);
    }

    public void AddModulationChangedHandler(EventHandler<PresetSnapshotArgs> handler)
    {
        PresetSnapshotChanged += handler;
    }

    public void RemoveModulationChangedHandler(EventHandler<PresetSnapshotArgs> handler)
    {
        PresetSnapshotChanged -= handler;
    }

    private void RaisePresetSnapshot()
    {
        // Copies every parameter's current value into a name-to-value map, so subscribers get a
        // snapshot along with the model's rows.
        Dictionary<string, int> values = new Dictionary<string, int>(Model.GetAllParameters().Count);
        foreach (DictionaryEntry entry in Model.GetAllParameters())
        {
            Parameter parameter = (Parameter)entry.Value;
            values.Add((string)entry.Key, parameter.Value);
        }

        // The delegate is copied to a local before the null test, the usual guard against a
        // handler being removed between the test and the call; every Raise method here does the
        // same.
        EventHandler<PresetSnapshotArgs> handler = PresetSnapshotChanged;
        if (handler != null)
            handler(this, new PresetSnapshotArgs(values, ((ModMatrixEditor)Model).GetRows()));
    }

    public void AddModulationChangedHandler(EventHandler<RadioSelectionArgs> handler)
    {
        RadioSelectionChanged += handler;
    }

    public void RemoveModulationChangedHandler(EventHandler<RadioSelectionArgs> handler)
    {
        RadioSelectionChanged -= handler;
    }

    private void RaiseRadioSelection(int screenNumber, int screenPage)
    {
        EventHandler<RadioSelectionArgs> handler = RadioSelectionChanged;
        // screenNumber is cast to EnumPages without a range check, so a number with no named page
        // still arrives as that raw value.
        if (handler != null)
            handler(this, new RadioSelectionArgs((ModulationEnums.EnumPages)screenNumber, screenPage));
    }

    public void AddModulationChangedHandler(EventHandler<PatchChangeArgs> handler)
    {
        PatchChanged += handler;
    }

    public void RemoveModulationChangedHandler(EventHandler<PatchChangeArgs> handler)
    {
        PatchChanged -= handler;
    }

    private void RaisePatchChanged(IModulationSource modulation, int row, UpdateKind kind)
    {
        EventHandler<PatchChangeArgs> handler = PatchChanged;
        if (handler != null)
            handler(this, new PatchChangeArgs(modulation, row, kind));
    }

    public void AddModulationChangedHandler(EventHandler<SequenceChangeArgs> handler)
    {
        SequenceChanged += handler;
    }

    public void RemoveModulationChangedHandler(EventHandler<SequenceChangeArgs> handler)
    {
        SequenceChanged -= handler;
    }

    private void RaiseSequenceChanged(TransferState state)
    {
        EventHandler<SequenceChangeArgs> handler = SequenceChanged;
        if (handler != null)
            handler(this, new SequenceChangeArgs(state));
    }

    public void AddModulationChangedHandler(EventHandler<StatusArgs> handler)
    {
        StatusChanged += handler;
    }

    public void RemoveModulationChangedHandler(EventHandler<StatusArgs> handler)
    {
        StatusChanged -= handler;
    }

    private void RaiseStatus(StatusArgs.NodeInfo kind)
    {
        EventHandler<StatusArgs> handler = StatusChanged;
        if (handler != null)
            handler(this, new StatusArgs(kind));
    }

    protected override void HandleAutomationSysex(object sender, ControlEventArgs e)
    {
        // SysEx from the controller side is not acted on; it only raises ControllerActivity.
        RaiseStatus(StatusArgs.NodeInfo.ControllerActivity);
    }

    protected override void HandleAutomationMessage(object sender, ShortMessageEventArgs e)
    {
        // Control changes on the ignored controller number are dropped entirely. Mapped
        // controllers set every parameter named for them, and unmapped controllers are passed
        // through to the synth.
        if (e.GetMessage().GetStatusType() == StatusType.ControlChange)
        {
            if (e.GetMessage().Data1() != this.IgnoredControllerNumber)
            {
                List<string> names = this.AutomationTable.GetNamesForValue(e.GetMessage().Data1());
                if (names != null)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        string key = names[i];
                        Parameter parameter = this.GetParameter(key);
                        // width is the width of the range. For example, a range of -63..63
                        // gives 126, and Data2 = 64 gives (int)(64/127*126) - 63 = 0.
                        double width = parameter.Maximum + Math.Abs(parameter.Minimum);
                        double d = e.GetMessage().Data2();
                        // For a two-state parameter (width 1), anything above 63 snaps to 127, so
                        // Data2 64 gives value 1 while 63 gives (int)(63/127) = 0.
                        if ((width == 1.0) && (d > 63.0))
                            d = 127.0;
                        double fraction = d / 127.0;
                        int value = (int)(fraction * width) - Math.Abs(parameter.Minimum);
                        this.SetParameterValue(key, value);
                        this.RaiseParameterChanged(new ParameterChange(key, value));
                    }
                }
                else
                {
                    if (this.IsConnected)
                        this.Send(e.GetMessage());
                }
            }
        }
        else if (e.GetMessage().GetStatusType() == StatusType.ProgramChange)
        {
            // Program changes from the controller are applied only for 0 to 99. Others are
            // ignored, not forwarded.
            if (e.GetMessage().Data1() >= 0 && e.GetMessage().Data1() <= 99)
            {
                ModMatrixEditor model = (ModMatrixEditor)Model;
                model.SetProgramIndex(e.GetMessage().Data1());
                ApplyProgram(model.GetProgramIndex());
            }
        }
        else if (this.IsConnected)
        {
            // Every other channel message type is forwarded unchanged when connected.
            this.Send(e.GetMessage());
        }
        // ControllerActivity is raised for every incoming message, whether it was used or not.
        RaiseStatus(StatusArgs.NodeInfo.ControllerActivity);
    }

    protected override void HandleSynthRealtime(object sender, SystemEventArgs e)
    {
        RaiseStatus(StatusArgs.NodeInfo.SynthActivity);
    }

    protected override void HandleSynthChannelMessage(object sender, ShortMessageEventArgs e)
    {
        // A program change made on the synth is copied into the model and answered with a recall
        // SysEx only; no program change is sent back.
        if (e.GetMessage().GetStatusType() == StatusType.ProgramChange)
        {
            if (SettingsStore.GetSettings().SmartAllNotesOff)
                SendAllNotesOff();

            ((ModMatrixEditor)Model).SetProgramIndex(e.GetMessage().Data1());
            SendPatchRecall(e.GetMessage().Data1());
        }
        RaiseStatus(StatusArgs.NodeInfo.SynthActivity);
    }

    protected override void HandleSynthSystemCommon(object sender, ProgramEventArgs e)
    {
        RaiseStatus(StatusArgs.NodeInfo.SynthActivity);
    }

    protected override void HandleSynthSysex(object sender, ControlEventArgs e)
    {
        // The parsers are tried in a fixed order, and only the first one that matches acts.
        // messageProcessed decides whether SynthActivity is raised, so unrecognised SysEx raises
        // nothing, and neither does a transfer message while no capture is active.
        int screenNumber = -1;
        int screenPage = -1;
        int parameterIndex = 0;
        int parameterValue = 0;
        bool isRelative = false;
        ModulationEnums.EnumModulationEditCommands command = ModulationEnums.EnumModulationEditCommands.UNKNOWN;
        int commandValue = 0;
        int modulationNumber = 0;
        bool messageProcessed = false;

        if (IsPatchDump(e.Message))
        {
            messageProcessed = true;

            Logger.WriteLine(this, TraceLevel.Info, string.Format("Received {0} message.", e.Message.ToString()));

            // HandleTransferMessage returns false when no capture is active. Only then is the dump
            // loaded into the model, with dirty flags cleared so RunPollingLoop does not echo the
            // values back, and a snapshot raised.
            if (HandleTransferMessage(e.Message, true) == false)
            {
                SetReceiveThreadsRunning();
                EnableViewEdits(false);

                ((ModMatrixEditor)Model).LoadFromBytes(e.Message.GetBytes());
                foreach (Parameter p in Model.GetAllParameters().Values)
                    p.SetDirty(false);
                RaisePresetSnapshot();

                EnableViewEdits(true);
                EnsureInitialized();
            }
        }
        else if (IsTransferMessage(e.Message))
        {
            Logger.WriteLine(this, TraceLevel.Info, string.Format("Received {0} message.", e.Message.ToString()));
            if (HandleTransferMessage(e.Message, false))
                messageProcessed = true;
        }
        else if (IsDecrementMessage(e.Message))
        {
            messageProcessed = true;
            Logger.WriteLine(this, TraceLevel.Info, string.Format("Received {0} message.", e.Message.ToString()));

            // The device stepped down a program. The model follows, and the device is sent the
            // recall for the new index.
            ModMatrixEditor model = (ModMatrixEditor)Model;
            model.SetProgramIndex(model.GetProgramIndex() - 1);

            if (SettingsStore.GetSettings().SmartAllNotesOff)
                SendAllNotesOff();

            SendPatchRecall(((ModMatrixEditor)Model).GetProgramIndex());
        }
        else if (IsIncrementMessage(e.Message))
        {
            messageProcessed = true;
            Logger.WriteLine(this, TraceLevel.Info, string.Format("Received {0} message.", e.Message.ToString()));

            ModMatrixEditor model = (ModMatrixEditor)Model;
            model.SetProgramIndex(model.GetProgramIndex() + 1);

            if (SettingsStore.GetSettings().SmartAllNotesOff)
                SendAllNotesOff();

            SendPatchRecall(((ModMatrixEditor)Model).GetProgramIndex());
        }
        else if (TryParsePageSelection(e.Message, out screenNumber, out screenPage))
        {
            messageProcessed = true;
            Logger.WriteLine(this, TraceLevel.Info, String.Format("Received {0} message.", e.Message.ToString()));

            // panelState records every page select, but RadioSelectionChanged is raised only when
            // HasPageChanged reports a change.
            panelState.SetCurrent(screenNumber, screenPage);

            if (panelState.HasPageChanged())
                RaiseRadioSelection(screenNumber, screenPage);
        }
        else if (TryParseValueChange(e.Message, out parameterIndex, out parameterValue, out isRelative))
        {
            messageProcessed = true;
            Logger.WriteLine(this, TraceLevel.Info, string.Format("Received {0} message.", e.Message.ToString()));

            EnableViewEdits(false);

            IntParameter parameter = null;
            int currentScreen, currentPage;
            // The parsed index is an offset on the current page, so the parameter is looked up
            // from panelState's screen and page. If none is found, FindParameter logs it and the
            // message has no other effect.
            panelState.GetCurrent(out currentScreen, out currentPage);
            parameter = FindParameter(currentScreen, currentPage, parameterIndex);

            if (parameter != null)
            {
                // Relative messages add to the current value. Both paths go through
                // SetClampedValue before the change is raised.
                if (isRelative)
                    parameter.SetClampedValue(parameter.Value + parameterValue);
                else
                    parameter.SetClampedValue(parameterValue);

                RaiseParameterChanged(new ParameterChange(parameter.Name, parameter.Value));
            }

            EnableViewEdits(true);
        }
        else if (TryParseModulationEdit(e.Message, out modulationNumber, out command, out commandValue))
        {
            messageProcessed = true;

            EnableViewEdits(false);
            ApplyModulationEdit(modulationNumber, command, commandValue);
            EnableViewEdits(true);
        }

        if (messageProcessed)
            RaiseStatus(StatusArgs.NodeInfo.SynthActivity);
    }

    /// <summary>
    /// Returns false only when no capture is active. Otherwise it returns true, even for a non-dump
    /// message in ImportLibrary mode, which is neither stored nor announced.
    /// </summary>
    private bool HandleTransferMessage(SysExBytes message, bool isPatchDump)
    {
        if (!transferState.Active)
            return false;

        if (isPatchDump)
        {
            byte[] data = message.GetBytes();
            // Patch dumps are stored in both modes, each named from its own data through
            // GetFilingName.
            transferState.Patches.Add(new Tuple<string, byte[]>(ModMatrixEditor.GetFilingName(data), data));

            // Library capture ends at the 100th patch. The state is disarmed first, so later dumps
            // load normally, and then each patch is written to its own uniquely named file in
            // TargetPath.
            if (transferState.Mode == TransferState.TransferMode.ImportLibrary && transferState.Patches.Count() >= 100)
            {
                transferState.SetActive(false);

                foreach (Tuple<string, byte[]> patch in transferState.Patches)
                {
                    string strFileName = FileNameHelper.GenerateUniqueFileName(patch.Item1, FileNameHelper.DefaultExtension, transferState.TargetPath);

                    using (BinaryWriter writer = new BinaryWriter(File.Open(Path.Combine(transferState.TargetPath, strFileName), FileMode.Create)))
                    {
                        // BinaryWriter.Write(byte[]) writes the bytes with no length prefix, so
                        // each file holds exactly that patch's raw bytes.
                        writer.Write(patch.Item2);
                        writer.Close();
                    }
                }
            }

            RaiseSequenceChanged(transferState);
        }
        else if (transferState.Mode == TransferState.TransferMode.ExportFile)
        {
            transferState.Messages.Add(message.GetBytes());

            // File capture ends at the 100th non-dump message; patches do not count towards it.
            // After disarming, all captured patches and then all messages are concatenated into
            // the single file at TargetPath, and FileMode.Create replaces any existing file.
            if (transferState.Messages.Count() >= 100)
            {
                transferState.SetActive(false);

                using (BinaryWriter writer = new BinaryWriter(File.Open(transferState.TargetPath, FileMode.Create)))
                {
                    foreach (Tuple<string, byte[]> patch in transferState.Patches)
                        writer.Write(patch.Item2);

                    foreach (byte[] data in transferState.Messages)
                        writer.Write(data);

                    writer.Close();
                }
            }

            // Raised after every captured item, the one that completes the capture included.
            RaiseSequenceChanged(transferState);
        }

        return true;
    }

    private void ApplyModulationEdit(int modulationNumber, ModulationEnums.EnumModulationEditCommands command, int value)
    {
        int screenNumber, screenPage;
        panelState.GetCurrent(out screenNumber, out screenPage);

        Logger.WriteLine(this, TraceLevel.Verbose, string.Format("Modulation edit on page {0} ({1}): {2}, modulation {3}, value {4}",
            Enum.GetName(typeof(ModulationEnums.EnumPages), screenNumber),
            screenPage,
            Enum.GetName(command.GetType(), command),
            modulationNumber,
            value));

        ModMatrixEditor model = (ModMatrixEditor)Model;
        // The destination comes from the page the panel is on, not from the message.
        ModulationEnums.EnumModulationDestinations destination = ModulationEnums.GetDestinationForPage(screenNumber, screenPage);
        int row = 0;

        if (command != ModulationEnums.EnumModulationEditCommands.ADDSOURCE)
        {
            // row counts list positions from 0 during the scan, and the model calls take row + 1,
            // a 1-based row. Only the first row matching both destination and modulationNumber is
            // edited, because the outer break stops the scan there; with no match nothing changes.
            foreach (IModulationSource modulation in model.GetRows())
            {
                if (modulation.Destination == destination && modulation.Number == modulationNumber)
                {
                    switch (command)
                    {
                        case ModulationEnums.EnumModulationEditCommands.CHANGESOURCE:
                            {
                                model.ApplySourceChange(value, modulation.Amount, modulation.Quantize, (int)modulation.Destination, row + 1, null);
                                RaisePatchChanged(modulation, row + 1, UpdateKind.SourceChanged);
                                break;
                            }
                        case ModulationEnums.EnumModulationEditCommands.DELETESOURCE:
                            {
                                // Deleting sets the source to NONE.
                                model.ApplySourceChange((int)ModulationEnums.EnumModulationSourcesModMatrix.NONE, modulation.Amount, modulation.Quantize, (int)modulation.Destination, row + 1, null);
                                RaisePatchChanged(modulation, row + 1, UpdateKind.SourceChanged);
                                break;
                            }
                        case ModulationEnums.EnumModulationEditCommands.DIALVALUEAMOUNTOFCHANGE:
                            {
                                // value is a signed step from TryParseModulationEdit, so a dial
                                // turn of -3 on amount 20 asks for 17. Any range limit is left to
                                // ApplyAmountChange.
                                model.ApplyAmountChange((int)modulation.Source, modulation.Amount + value, (int)modulation.Destination, row + 1, null);
                                RaisePatchChanged(modulation, row + 1, UpdateKind.AmountChanged);
                                break;
                            }
                        case ModulationEnums.EnumModulationEditCommands.SETQUANTIZE:
                            {
                                model.ApplyQuantizeChange((int)modulation.Source, (int)modulation.Destination, value, row + 1, null);
                                RaisePatchChanged(modulation, row + 1, UpdateKind.DepthChanged);
                                break;
                            }
                        case ModulationEnums.EnumModulationEditCommands.SETSIGN:
                            {
                                // value 1 asks for negative and anything else for positive. An
                                // amount of 0 counts as positive, so asking for negative sends 0 *
                                // -1, which is still 0. Amount 20 with value 1 becomes -20.
                                int requestedSign = value == 1 ? -1 : 1;
                                int currentSign = modulation.Amount < 0 ? -1 : 1;
                                if (currentSign != requestedSign)
                                {
                                    model.ApplyAmountChange((int)modulation.Source, modulation.Amount * -1, (int)modulation.Destination, row + 1, null);
                                    RaisePatchChanged(modulation, row + 1, UpdateKind.AmountChanged);
                                }
                                break;
                            }
                        case ModulationEnums.EnumModulationEditCommands.SETUNSIGNEDVALUE:
                            {
                                // Sets the size of the amount and keeps its sign: amount -20 with
                                // value 35 becomes -35.
                                int currentSign = modulation.Amount < 0 ? -1 : 1;
                                model.ApplyAmountChange((int)modulation.Source, value * currentSign, (int)modulation.Destination, row + 1, null);
                                RaisePatchChanged(modulation, row + 1, UpdateKind.AmountChanged);
                                break;
                            }
                        case ModulationEnums.EnumModulationEditCommands.TOGGLEQUANTIZE:
                            {
                                // Quantize 1 becomes 0, and any other value becomes 1.
                                int quantize = modulation.Quantize == 1 ? 0 : 1;
                                model.ApplyQuantizeChange((int)modulation.Source, (int)modulation.Destination, quantize, row + 1, null);
                                RaisePatchChanged(modulation, row + 1, UpdateKind.DepthChanged);
                                break;
                            }
                        // Unknown commands change nothing but still end the scan at the matching
                        // row.
                        default:
                            {
                                break;
                            }
                    }
                    break;
                }
                row++;
            }
        }
        else
        {
            // ADDSOURCE fills the first empty row reported by FindEmptyRow (0-based, -1 when none)
            // with source value, amount 0, the default quantize and the page's destination. With
            // no empty row nothing happens and no event is raised.
            row = model.FindEmptyRow();
            if (row != -1)
            {
                model.AssignRow(value, 0, IModulationSource.DefaultQuantize, (int)destination, row + 1, null);
                IModulationSource modulation = model.GetRows()[row];
                RaisePatchChanged(modulation, row + 1, UpdateKind.Added);
            }
        }
    }

    private bool TryParseModulationEdit(SysExBytes message, out int modulationNumber, out ModulationEnums.EnumModulationEditCommands command, out int value)
    {
        modulationNumber = 0;
        command = ModulationEnums.EnumModulationEditCommands.UNKNOWN;
        value = 0;

        // Accepted layout: F0 10 02 0F 00, then the modulation number at byte 5, the command at 7,
        // the magnitude at 9 and the direction at 10. Bytes 6 and 8 are not read, and at least 11
        // bytes are needed.
        var header = new byte[] { 0xF0, 0x10, 0x02, 0x0F, 0x00 };

        if (message.MessageLength < 11)
            return false;

        for (int index = 0; index < header.Length; ++index)
        {
            if (header[index] != message.GetValue(index))
                return false;
        }

        modulationNumber = message.GetValue(5);
        // The command byte is cast without a check, so a code with no named command reaches the
        // default case in ApplyModulationEdit.
        command = (ModulationEnums.EnumModulationEditCommands)message.GetValue(7);
        byte magnitude = message.GetValue(9);
        byte direction = message.GetValue(10);

        // Direction 1 marks a negative step stored as 128 minus its size, so magnitude 127 gives
        // -1 and 125 gives -3. Any other direction keeps the magnitude as a positive value.
        if (direction == 1)
            value = (128 - magnitude) * -1;
        else
            value = magnitude;

        return true;
    }

    private IntParameter FindParameter(int screenNumber, int screenPage, int parameterIndex)
    {
        // Linear search for the parameter whose screen, page and offset all match; the first match
        // wins. The foreach cast requires every parameter in the model to be an IntParameter.
        foreach (IntParameter parameter in Model.GetAllParameters().Values)
        {
            if (parameter.GetScreenNumber() == screenNumber && parameter.GetScreenPage() == screenPage && parameter.GetOffset() == parameterIndex)
                return parameter;
        }

        Logger.WriteLine(this, TraceLevel.Error, string.Format("No parameter found for page {0}, screen {1}, index {2}.",
            Enum.GetName(ModulationEnums.GetPagesType(), screenNumber), screenPage, parameterIndex));
        return null;
    }

    private bool IsPatchDump(SysExBytes message)
    {
        return HeaderMatchingReader.HasHeaderSignature(message.GetBytes());
    }

    private bool IsTransferMessage(SysExBytes message)
    {
        // Matches F0 10 ?? 01 01, where byte 2 may be 2 or 4. Only the first five bytes are
        // checked.
        int variablePosition = 2;
        var header = new byte[] { 0xF0, 0x10, 0x02, 0x01, 0x01 };

        if (message.MessageLength < header.Length)
            return false;

        for (int index = 0; index < header.Length; index++)
        {
            if (index == variablePosition)
            {
                if (message.GetValue(index) != 2 && message.GetValue(index) != 4)
                    return false;
            }
            else if (message.GetValue(index) != header[index])
                return false;
        }

        return true;
    }

    private bool IsIncrementMessage(SysExBytes message)
    {
        // The first six bytes must match exactly, and longer messages still match. Increment and
        // decrement differ only in byte 4: 0x04 here, 0x08 below.
        var header = new byte[] { 0xF0, 0x10, 0x02, 0x0E, 0x04, 0xF7 };

        if (message.MessageLength < header.Length)
            return false;

        for (int index = 0; index < header.Length; index++)
        {
            if (message.GetValue(index) != header[index])
                return false;
        }

        return true;
    }

    private bool IsDecrementMessage(SysExBytes message)
    {
        var header = new byte[] { 0xF0, 0x10, 0x02, 0x0E, 0x08, 0xF7 };

        if (message.MessageLength < header.Length)
            return false;

        for (int index = 0; index < header.Length; index++)
        {
            if (message.GetValue(index) != header[index])
                return false;
        }

        return true;
    }

    private bool TryParsePageSelection(SysExBytes message, out int screenNumber, out int screenPage)
    {
        screenNumber = -1;
        screenPage = -1;
        // Matches F0 10 02 0B with the screen in byte 4 and the page in byte 5, the same layout
        // SendPageSelect writes. At least 6 bytes are required, and -1/-1 is returned on failure.
        var p = new byte[] { 0xF0, 0x10, 0x02, 0x0B };

        if (message.MessageLength < 6)
            return false;

        for (int index = 0; index < p.Length; index++)
        {
            if (message.GetValue(index) != p[index])
            {
                return false;
            }
        }

        screenNumber = message.GetValue(4);
        screenPage = message.GetValue(5);

        return true;
    }

    private bool TryParseValueChange(SysExBytes message, out int parameterIndex, out int value, out bool isRelative)
    {
        // Needs at least 12 bytes starting F0 10 02 0A 00, with the parameter index in byte 5. On
        // failure the outputs are int.MinValue.
        var r = new byte[] { 0xF0, 0x10, 0x02, 0x0A, 0x00 };

        parameterIndex = int.MinValue;
        value = int.MinValue;
        isRelative = false;

        if (message.MessageLength < 0xC)
            return false;

        for (int index = 0; index < r.Length; index++)
        {
            if (message.GetValue(index) != r[index])
                return false;
        }

        parameterIndex = message.GetValue(5);

        byte direction = 0;
        byte magnitude = 0;

        // Indexes 24 and up are relative changes, with magnitude and direction at bytes 7 and 8.
        // Lower indexes are absolute, with them at bytes 9 and 10.
        if (parameterIndex >= 24)
        {
            int screenNumber, screenPage;
            panelState.GetCurrent(out screenNumber, out screenPage);

            // The index, cast to ControlKind, must be allowed by panelState or the message is
            // rejected. If it is not allowed on the current screen and page, it is shifted down by
            // 16, so 26 becomes 10.
            if (!panelState.IsAllowed((ModulationEnums.ControlKind)parameterIndex))
                return false;

            if (!panelState.IsAllowedMessage(screenNumber, screenPage, parameterIndex))
                parameterIndex = parameterIndex - 16;

            isRelative = true;
            magnitude = message.GetValue(7);
            direction = message.GetValue(8);
        }
        else
        {
            magnitude = message.GetValue(9);
            direction = message.GetValue(10);
        }

        // Same signed decoding as TryParseModulationEdit: direction 1 with magnitude 126 gives -2.
        if (direction == 1)
            value = (128 - magnitude) * -1;
        else
            value = magnitude;

        return true;
    }

    internal bool IsCacheEmpty()
    {
        // An empty string, as set by ResetCache, means no control is remembered.
        return lastControlName.Length == 0;
    }

    internal void ResetCache()
    {
        lastControlName = String.Empty;
    }

    internal Boolean IsSameGroupChange(string controlName)
    {
        // True only when a previous name is held, both names share their first four characters and
        // the names differ. For example, "fx_12" after "fx_13" is true, and "fx_13" after itself
        // is false. Either name being shorter than four characters makes Substring throw.
        bool result = false;
        if (lastControlName.Length != 0)
        {
            if ((lastControlName.Substring(0, 4) == controlName.Substring(0, 4)) && controlName != lastControlName)
                result = true;
        }
        else
            result = false;

        return result;
    }

    /// <summary>
    /// Copies values from the last touched control's group member into the matching members of
    /// controlName. Only one character, at digitPosition, differs between the names.
    /// </summary>
    internal void ApplyLinkedValue(string controlName)
    {
        if (IsSameGroupChange(controlName) == false)
            return;

        // digitPosition is the index of the one character that tells group members apart, and the
        // character copied is the one at that index in lastControlName. Names with any other
        // prefix are left alone.
        int digitPosition = 0;
        string digit;
        if (controlName.StartsWith("fx_1") || controlName.StartsWith("fx_2"))
        {
            digitPosition = 4;
            digit = lastControlName.Substring(digitPosition, 1);
        }
        else if (controlName.StartsWith("fx_delay1"))
        {
            digitPosition = 6;
            digit = lastControlName.Substring(digitPosition, 1);
        }
        else if (controlName.StartsWith("modmatrix"))
        {
            digitPosition = 5;
            digit = lastControlName.Substring(digitPosition, 1);
        }
        else
            return;

        // For each parameter whose name starts with controlName, the source name is that name with
        // the remembered character swapped in. Example: with lastControlName "fx_13" and
        // controlName "fx_12", parameter "fx_12_gain" reads from "fx_13_gain".
        foreach (IntParameter p in Model.GetAllParameters().Values)
        {
            if (p.Name.StartsWith(controlName))
            {
                string sourceName = String.Format("{0}{1}{2}", p.Name.Substring(0, digitPosition), digit, p.Name.Substring(digitPosition + 1));
                IntParameter parameter = (IntParameter)Model.GetAllParameters()[sourceName];
                // Each copied member is assigned the source's value and announced with its own
                // ParameterChange.
                p.Value = parameter.Value;
                RaiseParameterChanged(new ParameterChange(p.Name, p.Value));
            }
        }
    }

    internal string GetLastControlName()
    {
        return lastControlName;
    }

    internal void SetLastControlName(string controlName)
    {
        lastControlName = controlName;
    }

    protected override void RunPollingLoop()
    {
        // Runs until the thread is aborted. ThreadAbortException is caught so nothing else
        // happens, though the runtime raises it again at the end of the catch; any other exception
        // escapes.
        try
        {
            while (true)
            {
                // Each pass waits SysexThrottleDelay, queues clones of all dirty parameters, then
                // sends at most one queued parameter, so device traffic is limited to one
                // parameter per cycle.
                Thread.Sleep(SysexThrottleDelay);

                foreach (DictionaryEntry entry in Model.GetAllParameters())
                {
                    Parameter parameter = (Parameter)entry.Value;
                    if (parameter.IsDirty())
                    {
                        parameter.SetDirty(false);
                        // The clone fixes the value being queued, so later edits to the live
                        // parameter do not alter what is sent.
                        Parameter copy = (Parameter)parameter.Clone();
                        EnqueueParameter(copy);
                    }
                }

                Parameter pending;
                if (TryDequeueParameter(out pending))
                {
                    // When disconnected, the dequeued parameter is dropped, not requeued.
                    if (IsConnected)
                    {
                        int screenNumber, screenPage;
                        panelState.GetCurrent(out screenNumber, out screenPage);

                        // Every queued parameter must be an IntParameter. When it lives on another
                        // screen or page than panelState holds, the SysEx from BuildSysEx is sent
                        // first, panelState is moved to the parameter's screen and page, and the
                        // throttle delay is kept before the value goes out.
                        IntParameter intParameter = (IntParameter)pending;
                        if (screenNumber != intParameter.GetScreenNumber() || screenPage != intParameter.GetScreenPage())
                        {
                            Send(intParameter.BuildSysEx());
                            panelState.SetCurrent(intParameter.GetScreenNumber(), intParameter.GetScreenPage());
                            Thread.Sleep(SysexThrottleDelay);
                        }

                        Send(pending.Curve);
                    }
                }
            }
        }
        catch (ThreadAbortException)
        {
        }
    }

    /// <summary>
    /// Four edit entry points for the UI. Each does nothing unless CanEdit allows it, and passes
    /// RaiseParameterChanged as the callback for the changes the model makes; this overload also
    /// gives the row's previous destination.
    /// </summary>
    internal void SetParameter(int source, int amount, int quantize, int destination, int row, int previousDestination)
    {
        if (CanEdit())
            ((ModMatrixEditor)Model).ApplyRowChange(source, amount, quantize, destination, row, previousDestination, new ModMatrixEditor.ParameterChangedHandler(RaiseParameterChanged));
    }

    internal void SetParameter(int source, int amount, int quantize, int destination, int row)
    {
        if (CanEdit())
            ((ModMatrixEditor)Model).ApplySourceChange(source, amount, quantize, destination, row, new ModMatrixEditor.ParameterChangedHandler(RaiseParameterChanged));
    }

    internal void SetParameter(int source, int amount, int destination, int row)
    {
        if (CanEdit())
            ((ModMatrixEditor)Model).ApplyAmountChange(source, amount, destination, row, new ModMatrixEditor.ParameterChangedHandler(RaiseParameterChanged));
    }

    internal void SetParameterQuantized(int source, int destination, int quantize, int row)
    {
        if (CanEdit())
            ((ModMatrixEditor)Model).ApplyQuantizeChange(source, destination, quantize, row, new ModMatrixEditor.ParameterChangedHandler(RaiseParameterChanged));
    }

    internal bool IsDestinationFull(ModulationEnums.EnumModulationDestinations destination)
    {
        return ((ModMatrixEditor)Model).IsDestinationFull(destination);
    }

    public bool CanEditSource(int row)
    {
        IModulationSource modulation = GetModulation(row);
        bool destinationFull = IsDestinationFull(modulation.Destination);
        // A row can change source when its destination still has room, or when it already holds a
        // source other than NONE and so only replaces its own entry.
        return (destinationFull == false || (destinationFull == true && modulation.Source != ModulationEnums.EnumModulationSourcesModMatrix.NONE));
    }

    internal IEnumerable<ModulationEnums.EnumModulationDestinations> GetAvailableDestinations(int row)
    {
        List<ModulationEnums.EnumModulationDestinations> destinations = new List<ModulationEnums.EnumModulationDestinations>();

        IModulationSource modulation = GetModulation(row);
        foreach (ModulationEnums.EnumModulationDestinations destination in Enum.GetValues(ModulationEnums.GetDestinationsType()))
        {
            // Lists every destination that is not full, plus the row's current destination even
            // when full, since the row already occupies it.
            bool available = IsDestinationFull(destination) == false || (IsDestinationFull(destination) == true && destination == modulation.Destination);
            if (available)
                destinations.Add(destination);
        }
        return destinations.AsEnumerable();
    }

    /// <summary>
    /// Integer halving, so 201 becomes 100; applied to each byte of the encoded data file name.
    /// </summary>
    private static byte CalculateAXFXDataChecksum(byte byteToReverse)
    {
        return (byte)(byteToReverse / 2);
    }

    /// <summary>
    /// Identical to CalculateAXFXDataChecksum; SavePatchFile applies it to the same name bytes.
    /// </summary>
    private static byte ReverseDataChecksum(byte byteToReverse)
    {
        return (byte)(byteToReverse / 2);
    }
}
