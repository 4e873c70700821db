/*
 * Checks the message layer: building channel and sysex messages and reading their bytes back,
 * range checks, routing each message kind to one event, splitting a byte stream into sysex
 * messages, telling a patch dump from other sysex, and the note-off snapshot of held notes. Each
 * test builds its own objects, so no state is shared between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class MidiMessageTests
{
    [Fact]
    public void AChannelAndASysexMessageAreBuiltAndReadBackByteForByte()
    {
        // The status byte joins the control-change high nibble with channel 3 to give 0xB3.
        // ToBytes returns four bytes, and the unused last one is 0.
        ShortMessage message = new ShortMessage(StatusType.ControlChange, 3, 7, 100);
        Assert.Equal(new byte[] { 0xB3, 7, 100, 0 }, message.ToBytes());
        Assert.Equal(StatusType.ControlChange, message.GetStatusType());
        Assert.Equal(3, message.Channel());
        // Only the channel nibble changes, so 0xB3 becomes 0xB9 and both data bytes stay.
        message.SetChannel(9);
        Assert.Equal(new byte[] { 0xB9, 7, 100, 0 }, message.ToBytes());

        byte[] bytes = { 0xF0, 0x10, 0x02, 0x0B, 0x20, 0x01, 0xF7 };
        SysExBytes sysex = new SysExBytes(bytes);
        // Index 5 counts from the opening 0xF0, so it replaces the 0x01 before the closing 0xF7.
        // MessageLength counts all seven bytes, both framing bytes included.
        sysex.SetByte(5, 2);
        Assert.Equal(new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0x20, 0x02, 0xF7 }, sysex.GetBytes());
        Assert.Equal(7, sysex.MessageLength);
        Assert.Equal("F0 10 02 0B 20 02 F7", sysex.ToString());
    }

    [Fact]
    public void OutOfRangeDataIsRefused()
    {
        // Channels run 0 to 15 and data bytes run 0 to 127, so 16 and 128 are each one past the
        // top.
        Assert.Throws<ArgumentOutOfRangeException>(() => new ShortMessage(StatusType.NoteOn, 16, 60));
        Assert.Throws<ArgumentOutOfRangeException>(() => new ShortMessage(StatusType.NoteOn, 0, 128));
    }

    [Fact]
    public void TheRouterRaisesTheEventOfEachKind()
    {
        MidiEventRouter router = new MidiEventRouter();
        List<object> seen = new List<object>();
        // The casts pick the AddChannelHandler overload for each event type. Exactly five entries
        // in route order show that each Route call raised one event and no more.
        router.AddChannelHandler((EventHandler<ShortMessageEventArgs>)((s, e) => seen.Add(e.GetMessage())));
        router.AddChannelHandler((EventHandler<ControlEventArgs>)((s, e) => seen.Add(e.Message)));
        router.AddChannelHandler((EventHandler<ProgramEventArgs>)((s, e) => seen.Add(e.GetMessage())));
        router.AddChannelHandler((EventHandler<SystemEventArgs>)((s, e) => seen.Add(e.GetStatus())));
        router.AddChannelHandler((EventHandler<RealtimeEventArgs>)((s, e) => seen.Add(e.GetMessage())));

        ShortMessage channel = new ShortMessage(StatusType.ProgramChange, 0, 5);
        SysExBytes sysex = new SysExBytes(new byte[] { 0xF0, 0xF7 });
        ProgramMessage common = new ProgramMessage(0xF3, 4, 0);
        MidiMessage meta = new MidiMessage(MessageType.KeySignature, new byte[] { 0, 0 });
        router.Route(channel);
        router.Route(sysex);
        router.Route(common);
        router.Route(new SystemMessage(SystemStatus.Stop));
        router.Route(meta);

        Assert.Equal(new object[] { channel, sysex, common, SystemStatus.Stop, meta }, seen.ToArray());
    }

    [Fact]
    public void TheSplitterReturnsEachCompleteMessageAndDropsAnIncompleteOne()
    {
        // Traced: F0 1 F7 is returned; the stray 0x55 is skipped; F0 2 3 F7 is returned; F0 9 is
        // cut off by the next F0 and dropped; F0 4 F7 is returned; the final F0 5 has no F7 and is
        // dropped.
        byte[] stream = { 0xF0, 1, 0xF7, 0x55, 0xF0, 2, 3, 0xF7, 0xF0, 9, 0xF0, 4, 0xF7, 0xF0, 5 };
        List<byte[]> messages = new List<byte[]>(new StreamEnumeratorBase(new MemoryStream(stream)));
        Assert.Equal(new[] { new byte[] { 0xF0, 1, 0xF7 }, new byte[] { 0xF0, 2, 3, 0xF7 }, new byte[] { 0xF0, 4, 0xF7 } }, messages);
    }

    [Fact]
    public void TheDumpDetectorTellsAPatchDumpFromAnotherSysex()
    {
        // Only the leading signature bytes are set and the rest stay zero, which is enough for
        // HasHeaderSignature.
        byte[] dump = new byte[20];
        PatchData.HeaderSignature.CopyTo(dump, 0);
        Assert.True(HeaderMatchingReader.HasHeaderSignature(dump));
        Assert.False(HeaderMatchingReader.HasHeaderSignature(new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0x20, 0x01, 0xF7 }));
        Assert.False(HeaderMatchingReader.HasHeaderSignature(new byte[] { 0xF0 }));

        byte[] stream = new byte[] { 0xF0, 0x10, 0x02, 0x0B, 0xF7 };
        List<byte[]> found = new List<byte[]>();
        // A short non-dump sysex comes first, then the dump closed with F7, and the reader yields
        // only the dump.
        HeaderMatchingReader reader = new HeaderMatchingReader(new MemoryStream(Concat(stream, dump, new byte[] { 0xF7 })));
        while (reader.MoveNext())
            found.Add(reader.Current);
        Assert.Single(found);
    }

    [Fact]
    public void TheSnapshotHoldsTheNoteOffsForHeldNotes()
    {
        ChannelState state = new ChannelState();
        ICollection released = null;
        state.AddChangedHandler((s, e) => released = e.GetItems());
        state.ApplyMessage(new ShortMessage(StatusType.NoteOn, 2, 60, 100));
        state.ApplyMessage(new ShortMessage(StatusType.NoteOn, 2, 64, 100));
        // A note-on with velocity 0 releases note 64, so only note 60 stays held, along with
        // controller 64 at 127.
        state.ApplyMessage(new ShortMessage(StatusType.NoteOn, 2, 64, 0));
        state.ApplyMessage(new ShortMessage(StatusType.ControlChange, 2, 64, 127));
        state.Snapshot();

        // Snapshot reports a note-off for each held note and a control change with value 0 for the
        // held controller, compared by ShortMessage value equality. The second snapshot reports
        // nothing.
        Assert.Equal(new[] { new ShortMessage(StatusType.NoteOff, 2, 60), new ShortMessage(StatusType.ControlChange, 2, 64) }, released);
        state.Snapshot();
        Assert.Empty(released);
    }

    static byte[] Concat(params byte[][] parts)
    {
        List<byte> all = new List<byte>();
        foreach (byte[] part in parts)
            all.AddRange(part);
        return all.ToArray();
    }
}
