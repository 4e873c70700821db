using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

/// <summary>
/// The controller's model, ports, sending loop and parameters by name.
/// </summary>
public abstract partial class ControllerBase
{
    private readonly object queueLock = new object();
    private int sysexThrottleDelay = 30;
    private bool editable = true;
    private bool receiving;
    private string soundBankName;

    /// <summary>
    /// The patch being edited.
    /// </summary>
    protected Patch Model
    {
        get { return _model; }
    }

    /// <summary>
    /// A new patch of the kind the controller edits.
    /// </summary>
    public abstract Patch CreatePatch();

    protected virtual Patch CreateModel()
    {
        return CreatePatch();
    }

    public abstract void LoadFromFile(string fileName, PatchReader reader);

    public abstract void Randomize(Dictionary<string, string> settings);

    public abstract string GetVersionLabel();

    /// <summary>
    /// The number of the program being edited.
    /// </summary>
    public abstract int ActiveProgramNumber { get; }

    public virtual string SoundBankName
    {
        get { return soundBankName; }
        set { soundBankName = value; }
    }

    public string GetActiveSoundBankName()
    {
        return SoundBankName ?? Model.Name ?? string.Empty;
    }

    /// <summary>
    /// The name of the synth's output port.
    /// </summary>
    public string GetDeviceName()
    {
        return SettingsStore.GetSettings().SynthOutputDeviceName ?? string.Empty;
    }

    public string GetDisplayName()
    {
        return Assembly.GetExecutingAssembly().GetName().Name;
    }

    /// <summary>
    /// Writes the patch to a file in the given format.
    /// </summary>
    protected void SaveToFile(string fileName, PatchFileFormat format)
    {
        format.Save(fileName, Model);
    }

    #region Ports

    protected ControllerTarget OutputDevice
    {
        get { return outputPort; }
    }

    protected bool IsConnected
    {
        get { return outputPort != null; }
    }

    /// <summary>
    /// Opens the synth's output port by name; an empty name leaves the synth unconnected.
    /// </summary>
    public void SetOutputDevice(string deviceName)
    {
        if (outputPort != null)
        {
            outputPort.Close();
            outputPort = null;
        }
        if (!string.IsNullOrEmpty(deviceName))
        {
            outputPort = new ControllerTarget(deviceName);
        }
    }

    /// <summary>
    /// Opens the synth's input port by name: its program changes, sysex, system common and
    /// realtime messages go to the synth handlers.
    /// </summary>
    public void SetInputDevice(string deviceName)
    {
        CloseInput(ref synthInputPort);
        if (!string.IsNullOrEmpty(deviceName))
        {
            synthInputPort = new ControllerCatalog(deviceName);
            MidiEventRouter router = synthInputPort.GetRouter();
            router.AddChannelHandler(new EventHandler<ShortMessageEventArgs>(HandleSynthChannelMessage));
            router.AddChannelHandler(new EventHandler<ControlEventArgs>(HandleSynthSysex));
            router.AddChannelHandler(new EventHandler<ProgramEventArgs>(HandleSynthSystemCommon));
            router.AddChannelHandler(new EventHandler<SystemEventArgs>(HandleSynthRealtime));
            StartInput(synthInputPort);
        }
    }

    /// <summary>
    /// Opens the automation input port by name: its channel messages and sysex go to the
    /// automation handlers.
    /// </summary>
    public void SetAutomationInputDevice(string deviceName)
    {
        CloseInput(ref automationInputPort);
        if (!string.IsNullOrEmpty(deviceName))
        {
            automationInputPort = new ControllerCatalog(deviceName);
            MidiEventRouter router = automationInputPort.GetRouter();
            router.AddChannelHandler(new EventHandler<ShortMessageEventArgs>(HandleAutomationMessage));
            router.AddChannelHandler(new EventHandler<ControlEventArgs>(HandleAutomationSysex));
            StartInput(automationInputPort);
        }
    }

    /// <summary>
    /// Starts the input ports, so incoming messages are handled.
    /// </summary>
    protected void SetReceiveThreadsRunning()
    {
        receiving = true;
        StartInput(synthInputPort);
        StartInput(automationInputPort);
    }

    /// <summary>
    /// Stops the sending loop and the input ports until EnsureInitialized starts them again.
    /// </summary>
    public void SuspendDevices()
    {
        StopPolling();
        receiving = false;
        if (synthInputPort != null)
        {
            synthInputPort.Stop();
        }
        if (automationInputPort != null)
        {
            automationInputPort.Stop();
        }
    }

    private void StartInput(ControllerCatalog input)
    {
        if (input != null && receiving)
        {
            input.Start();
        }
    }

    private static void CloseInput(ref ControllerCatalog input)
    {
        if (input != null)
        {
            input.Close();
            input = null;
        }
    }

    protected virtual void HandleAutomationSysex(object sender, ControlEventArgs e)
    {
    }

    protected virtual void HandleAutomationMessage(object sender, ShortMessageEventArgs e)
    {
    }

    protected virtual void HandleSynthRealtime(object sender, SystemEventArgs e)
    {
    }

    protected virtual void HandleSynthChannelMessage(object sender, ShortMessageEventArgs e)
    {
    }

    protected virtual void HandleSynthSystemCommon(object sender, ProgramEventArgs e)
    {
    }

    protected virtual void HandleSynthSysex(object sender, ControlEventArgs e)
    {
    }

    #endregion

    #region Sending loop

    /// <summary>
    /// The pause between two sysex messages, in milliseconds.
    /// </summary>
    protected int SysexThrottleDelay
    {
        get { return sysexThrottleDelay; }
    }

    public void SetSysexTransmitDelay(int delay)
    {
        sysexThrottleDelay = delay;
    }

    /// <summary>
    /// The MIDI channel the patch plays on, counting from 0.
    /// </summary>
    public void SetMidiChannel(int channel)
    {
        Model.Channel = channel;
    }

    /// <summary>
    /// Starts the input ports and the sending loop if they are not running.
    /// </summary>
    public virtual void EnsureInitialized()
    {
        SetReceiveThreadsRunning();
        if (!IsPolling())
        {
            _terminating = false;
            _processingThread = new Thread(RunPollingLoop);
            _processingThread.IsBackground = true;
            _processingThread.Start();
        }
    }

    public bool IsPolling()
    {
        return _processingThread != null && _processingThread.IsAlive;
    }

    public void StopPolling()
    {
        Thread thread = _processingThread;
        if (thread != null && thread != Thread.CurrentThread)
        {
            thread.Abort();
            thread.Join();
        }
        _processingThread = null;
    }

    protected virtual void RunPollingLoop()
    {
    }

    protected void EnqueueParameter(Parameter parameter)
    {
        lock (queueLock)
        {
            _eventsQueue.Enqueue(parameter);
        }
    }

    protected bool TryDequeueParameter(out Parameter parameter)
    {
        lock (queueLock)
        {
            parameter = _eventsQueue.Count > 0 ? _eventsQueue.Dequeue() : null;
            return parameter != null;
        }
    }

    /// <summary>
    /// Stops the sending loop and the input ports.
    /// </summary>
    public void Stop()
    {
        _terminating = true;
        SuspendDevices();
    }

    /// <summary>
    /// Closes the ports.
    /// </summary>
    public void Terminate()
    {
        CloseInput(ref synthInputPort);
        CloseInput(ref automationInputPort);
        SetOutputDevice(null);
    }

    #endregion

    #region Parameters

    /// <summary>
    /// The parameter with this name, or null.
    /// </summary>
    public Parameter FindParameter(string name)
    {
        return name == null ? null : Model.GetAllParameters()[name] as Parameter;
    }

    public Parameter GetParameter(string name)
    {
        return FindParameter(name);
    }

    /// <summary>
    /// Sets a parameter from the editor or the automation input; the sending loop sends it.
    /// </summary>
    public void SetParameter(string name, int value)
    {
        Parameter parameter = FindParameter(name);
        if (parameter != null && CanEdit())
        {
            parameter.Value = value;
        }
    }

    protected void SetParameterValue(string name, int value)
    {
        SetParameter(name, value);
    }

    protected void RaiseParameterChanged(ParameterChange change)
    {
        EventHandler<ParameterChange> handler = ParameterChanged;
        if (handler != null)
        {
            handler(this, change);
        }
    }

    /// <summary>
    /// Turns off edits from the view while the controller updates it, and on again after.
    /// </summary>
    protected void EnableViewEdits(bool enable)
    {
        editable = enable;
    }

    protected bool CanEdit()
    {
        return editable;
    }

    #endregion

    #region Automation

    /// <summary>
    /// The automation table: parameter names and the controller numbers that move them.
    /// </summary>
    public NameIndex GetAutomationTable()
    {
        return _automationTable;
    }

    public NameIndex GetNameIndex()
    {
        return _automationTable;
    }

    protected NameIndex AutomationTable
    {
        get { return _automationTable; }
    }

    /// <summary>
    /// The controller number the editor holds: the automation input leaves it alone until the
    /// control is released (128).
    /// </summary>
    protected int IgnoredControllerNumber
    {
        get { return _heldControllerNumber; }
    }

    /// <summary>
    /// Sets the controller number of the control being held, or 128 when it is released.
    /// </summary>
    public void SetHeldControllerNumber(int number)
    {
        _heldControllerNumber = number;
    }

    /// <summary>
    /// A slider's slide index (true) or value change (false): the slide index holds off its
    /// controller number like a held control.
    /// </summary>
    public void SeqChange(bool slideIndex, SegmentEventArgs e)
    {
        if (slideIndex)
        {
            SetHeldControllerNumber(e.Value);
        }
    }

    #endregion
}
