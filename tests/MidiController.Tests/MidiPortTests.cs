/*
 * Drives the port classes through environment variables that point each port at a file. Input
 * ports read hex lines appended to their file, and the output port writes one hex line per sent
 * message. Tests poll for delivery and lock the shared list because handlers run off the test
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

public class MidiPortTests
{
    /// <summary>
    /// The file is created empty before the variable for that input number is set, so the port
    /// finds it when opened.
    /// </summary>
    internal static string Feed(int port)
    {
        string path = Path.Combine(Path.GetTempPath(), "midi-in" + port + "-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(path, string.Empty);
        Environment.SetEnvironmentVariable("MIDI_STANDIN_IN" + port, path);
        return path;
    }

    internal static string Output()
    {
        // Only the path is set; the file is left for the output port to write.
        string path = Path.Combine(Path.GetTempPath(), "midi-out-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("MIDI_STANDIN_OUT", path);
        return path;
    }

    internal static bool WaitFor(Func<bool> condition)
    {
        // Polls every 10 ms for at most 500 tries, about five seconds, then checks once more and
        // returns that result.
        for (int i = 0; i < 500 && !condition(); i++)
            Thread.Sleep(10);
        return condition();
    }

    [Fact]
    public void MessagesSentComeOutByteForByte()
    {
        string output = Output();
        using (ControllerTarget port = new ControllerTarget(MappingCatalog.GetMapping(0).Name))
        {
            port.Send(new SysExBytes(new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0x20, 0x00, 0xF7 }));
            port.Send(new ShortMessage(StatusType.ProgramChange, 1, 12));
            port.Send(new ShortMessage(StatusType.ControlChange, 0, 0x7B));
        }
        // Read after disposal, each line holds the message's own length: the program change is two
        // bytes (12 is 0x0C), and the unset control-change value shows as 00.
        Assert.Equal(new[] { "F0 10 02 0B 20 00 F7", "C1 0C", "B0 7B 00" }, File.ReadAllLines(output));
    }

    [Fact]
    public void MessagesFedToAnInputPortReachTheirEvents()
    {
        string feed = Feed(2);
        List<string> seen = new List<string>();
        // Index 1 is the second input, which reads the file set through variable number 2.
        using (ControllerCatalog port = new ControllerCatalog(ControllerCatalog.GetController(1).Name))
        {
            port.GetRouter().AddChannelHandler((EventHandler<ShortMessageEventArgs>)((s, e) => { lock (seen) seen.Add("channel " + e.GetMessage().Data1()); }));
            port.GetRouter().AddChannelHandler((EventHandler<ControlEventArgs>)((s, e) => { lock (seen) seen.Add("sysex " + e.Message); }));
            port.Start();
            File.AppendAllText(feed, "B0 07 64\nF0 10 02 0E 04 F7\n");
            Assert.True(WaitFor(() => { lock (seen) return seen.Count == 2; }));
            // Six lines appended after the first two check that later text is still read, for
            // eight events in all.
            for (int i = 0; i < 6; i++)
                File.AppendAllText(feed, "F0 01 F7\n");
            Assert.True(WaitFor(() => { lock (seen) return seen.Count == 8; }));
            port.Stop();
        }
        Assert.Equal("channel 7", seen[0]);
        Assert.Equal("sysex F0 10 02 0E 04 F7", seen[1]);
    }

    [Fact]
    public void ThePortListsHoldTheStandInPortsAndAnUnknownNameFails()
    {
        Assert.Equal(1, MappingCatalog.Count());
        Assert.Equal("Stand-in MIDI Out", MappingCatalog.GetEntry(0).Name);
        Assert.Equal(2, ControllerCatalog.GetCount());
        Assert.Equal("Stand-in MIDI In 1", ControllerCatalog.GetMessage(0).Name);
        Assert.Equal("Stand-in MIDI In 2", ControllerCatalog.GetAt(1).Name);

        MidiInException error = Assert.Throws<MidiInException>(() => new ControllerCatalog("No such port"));
        Assert.Equal(2, error.GetCode());
        Assert.NotEmpty(error.Message);
        Assert.Throws<ErrorCatalog>(() => new ControllerTarget("No such port"));
    }
}
