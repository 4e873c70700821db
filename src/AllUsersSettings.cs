using System.Collections.Generic;

namespace Xplorer.Service.Settings
{
    /// <summary>
    /// The settings every user of the machine shares, stored by SettingsStore as XML.
    /// </summary>
    public class AllUsersSettings
    {
        public string SynthOutputDeviceName { get; set; }
        public string SynthInputDeviceName { get; set; }
        public string AutomationInputDeviceName { get; set; }
        public int EditingProgramNumber { get; set; }
        public int MidiChannel { get; set; }
        public bool SynthTypeIsMatrix12 { get; set; }
        public string SupportAddress { get; set; }
        public int KnobLedBorderColor { get; set; }
        public bool KnobMovementIsLinear { get; set; }
        public int SysexTransmitDelay { get; set; }
        public bool SmartAllNotesOff { get; set; }
        public List<string> AutomationTable { get; set; }
    }
}
