using System;
using System.Collections.Generic;

/// <summary>
/// Where the messages of a sequence change come from.
/// </summary>
internal class MessageSource
{
}

/// <summary>
/// A bank transfer from the synth: while active, the patch dumps and other messages the synth
/// sends are collected for a folder (ImportLibrary) or a file (ExportFile).
/// </summary>
internal sealed class TransferState : MessageSource
{
    internal enum TransferMode
    {
        ImportLibrary,
        ExportFile
    }

    private readonly List<Tuple<string, byte[]>> patches = new List<Tuple<string, byte[]>>();
    private readonly List<byte[]> messages = new List<byte[]>();

    public bool Active { get; private set; }

    public TransferMode Mode { get; private set; }

    public string TargetPath { get; private set; }

    public List<Tuple<string, byte[]>> Patches
    {
        get { return patches; }
    }

    public List<byte[]> Messages
    {
        get { return messages; }
    }

    /// <summary>
    /// Starts a transfer to the target with nothing collected yet.
    /// </summary>
    public void SetActive(string targetPath, TransferMode mode)
    {
        patches.Clear();
        messages.Clear();
        TargetPath = targetPath;
        Mode = mode;
        Active = true;
    }

    public void SetActive(bool active)
    {
        Active = active;
    }
}
