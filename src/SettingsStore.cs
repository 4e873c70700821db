/*
 * Keeps one process-wide AllUsersSettings object loaded from an XML file in
 * Application.CommonAppDataPath. GetSettings reads the file on first use and caches the result;
 * when reading fails, it writes a default settings object and reads once more. Reading and saving
 * catch every exception, log it and carry on, so a failure shows up as a null result or an
 * unchanged file rather than as an exception. ResetSettings overwrites the file with defaults and
 * drops the cache, so the next GetSettings call loads them back from disk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Drawing;

using Dordarix.MidiController.Service;

using Xplorer.Service.Settings;

public static class SettingsStore
{
    private static readonly string SettingsFileName = "AllUsersSettings.xml";
    /// <summary>
    /// Opaque (alpha 255); saved through ToArgb as the int 0xFF66B5E7.
    /// </summary>
    private static Color DefaultKnobLedBorderColor = Color.FromArgb(102, 181, 227);

    /// <summary>
    /// Cache for GetSettings; null means not loaded yet or the last load failed.
    /// </summary>
    private static AllUsersSettings allUsersSettings = null;

    /// <summary>
    /// Each key is passed to StringResolver to make one default automation table entry, in array
    /// order.
    /// </summary>
    private static readonly int[] AutomationTableKeys = new int[]
    {
        -1191092180, -1191092032, -1191091978, -1191091992, -1191092066, -1191092035, -1191091880, -1191091847,
        -1191091951, -1191091962, -1191091906, -1191091753, -1191091765, -1191091743, -1191091821, -1191091831,
        -1191091804, -1191084477, -1191084448, -1191084543, -1191084487, -1191084498, -1191084346, -1191084289,
        -1191084394, -1191084405, -1191084355, -1191084370, -1191084216, -1191084190, -1191084261, -1191084239,
        -1191084250, -1191084068, -1191084081, -1191084058, -1191084135, -1191084148, -1191084122, -1191084983,
        -1191084951, -1191085028, -1191085002, -1191084848, -1191084854, -1191084828, -1191084898, -1191084875,
        -1191084881, -1191084727, -1191084701, -1191084771, -1191084745, -1191084758, -1191084604, -1191084546,
        -1191084648, -1191084622, -1191084628, -1191085502, -1191085445, -1191085551, -1191085559, -1191085535,
        -1191085354, -1191085325, -1191085330, -1191085432, -1191085398, -1191085242, -1191085211, -1191085307,
        -1191085250, -1191085100, -1191085107, -1191085085, -1191085157, -1191085133, -1191085144, -1191086011,
        -1191085984, -1191086054, -1191086020, -1191085864, -1191085833, -1191085929, -1191085904, -1191085914,
        -1191085729, -1191085707, -1191085715, -1191085819, -1191085766, -1191085609, -1191085582, -1191085588,
        -1191085682, -1191085654, -1191086519, -1191086487, -1191086590, -1191086536, -1191086383, -1191086393,
        -1191086337, -1191086441, -1191086452, -1191086423, -1191086268, -1191086210, -1191086336, -1191086276,
        -1191086117, -1191086085, -1191086188, -1191086198, -1191086173, -1191087015, -1191086991, -1191086999,
        -1191087074, -1191087045, -1191086890, -1191086864, -1191086958, -1191086962, -1191086931, -1191086771,
        -1191086746, -1191086820, -1191086794, -1191086635, -1191086646, -1191086594, -1191086702, -1191086706,
        -1191086684, -1191087522, -1191087491, -1191087598, -1191087610, -1191087558, -1191087402, -1191087412,
        -1191087386, -1191087483, -1191087430, -1191087442, -1191087294, -1191087234, -1191087340, -1191087346,
        -1191087315, -1191087166, -1191087114, -1191087126, -1191087226, -1191087172, -1191088042, -1191088011,
        -1191088022, -1191088098, -1191088078, -1191088082, -1191087932, -1191087895, -1191087996, -1191087966,
        -1191087803, -1191087775, -1191087849, -1191087816, -1191087657, -1191087627, -1191087724, -1191087696,
        -1191087706, -1191080373, -1191080346, -1191080444, -1191080409, -1191080253, -1191080199, -1191080294,
        -1191080263, -1191080105, -1191080074
    };

    /// <summary>
    /// Used only by ResetSettings; the object is written to disk rather than handed to callers
    /// directly.
    /// </summary>
    private static AllUsersSettings CreateDefaultAllUsersSettings()
    {
        return new AllUsersSettings()
        {
            EditingProgramNumber = 99,
            MidiChannel = 1,
            SynthTypeIsMatrix12 = false,
            SupportAddress = @"http://www.support.example/support.html",
            KnobLedBorderColor = DefaultKnobLedBorderColor.ToArgb(),
            KnobMovementIsLinear = true,
            SysexTransmitDelay = 30,
            SmartAllNotesOff = true,
            AutomationTable = CreateDefaultAutomationTable()
        };
    }

    private static List<string> CreateDefaultAutomationTable()
    {
        List<string> automationTable = new List<string>();
        foreach (int key in AutomationTableKeys)
        {
            automationTable.Add(StringResolver.ResolveString(key));
        }
        return automationTable;
    }

    public static AllUsersSettings GetSettings()
    {
        // A failed load leaves the cache null, so the next call tries the file again.
        if (allUsersSettings == null)
        {
            allUsersSettings = ReadAllUsersSettings();
            if (allUsersSettings == null)
            {
                Logger.WriteLine("Settings: ReadAllUsersSettings() was not successful (will now make sure all required Shared Folders exist)", TraceLevel.Warning, StringResolver.ResolveString(-1191080157));
                // ResetSettings clears the cache, so the second read below fills it from the
                // freshly written file; if that write or read also fails, null is returned.
                ResetSettings();
                allUsersSettings = ReadAllUsersSettings();
            }
        }
        return allUsersSettings;
    }

    public static void ResetSettings()
    {
        SaveSettings(CreateDefaultAllUsersSettings());
        allUsersSettings = null;
    }

    private static AllUsersSettings ReadAllUsersSettings()
    {
        AllUsersSettings allUsersSettings = null;

        try
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AllUsersSettings));
            // Rejects any DTD and resolves no external resources, so the XML can't pull in outside
            // content.
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            // FileMode.Open throws if the file is missing; the catch below turns that into a null
            // result.
            using (FileStream stream = new FileStream(System.IO.Path.Combine(Application.CommonAppDataPath, SettingsFileName), FileMode.Open))
            using (XmlReader xmlReader = XmlReader.Create(stream, readerSettings))
            {
                allUsersSettings = (AllUsersSettings)xmlSerializer.Deserialize(xmlReader);
            }
        }
        catch (Exception err)
        {
            // A malformed file also ends up here, leaving the result null.
            Logger.WriteLine("Failed loading AllUserSettings", TraceLevel.Error, err.Message);
        }

        return allUsersSettings;
    }

    public static void SaveSettings(AllUsersSettings allUsersSettings)
    {
        try
        {
            // Xml Serializer
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AllUsersSettings));
            // StreamWriter creates the file or truncates an existing one, so a successful save
            // replaces the whole file.
            using (StreamWriter writer = new StreamWriter(System.IO.Path.Combine(Application.CommonAppDataPath, SettingsFileName)))
            {
                xmlSerializer.Serialize(writer, allUsersSettings);
            }
        }
        catch (Exception err)
        {
            // Errors are only logged, so callers such as ResetSettings can't tell that the save
            // failed.
            Logger.WriteLine("Failed saving AllUserSettings", TraceLevel.Error, err.Message);
        }
    }
}
