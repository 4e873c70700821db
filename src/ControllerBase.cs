using System;
using System.Collections.Generic;
using System.Threading;

public abstract partial class ControllerBase
{
    //
    // Private members.
    //
    private static readonly int QueueCapacity = 200;
    /// <summary>
    /// Stays non-null from construction on, because the constructor always creates it.
    /// </summary>
    private Queue<Parameter> _eventsQueue;
    private Thread _processingThread;
    private NameIndex _automationTable;
    private int _heldControllerNumber = 128, _seqRateMax = 20;
    private Patch _model;
    private bool _isSeqNotifying;
    private bool _terminating = true;
    public event EventHandler<ParameterChange> ParameterChanged;
    protected ControllerTarget outputPort;
    protected ControllerCatalog synthInputPort;
    protected ControllerCatalog automationInputPort;

    /// <summary>
    /// Writes each patch of a bundle file to its own file in a folder.
    /// </summary>
    /// <param name="bundleFileName">The bundle file.</param>
    /// <param name="folder">The folder.</param>
    /// <returns>Enumeration of names and their patches.</returns>
    public abstract IEnumerable<Tuple<string, Patch>> ExtractBundleToDirectory(string bundleFileName, string folder);

    public ControllerBase()
    {
        // Runs before _automationTable and _eventsQueue are created, so it must not use either.
        _model = CreateModel();
        _automationTable = new NameIndex();
        // QueueCapacity is only the starting capacity; the queue grows past 200 if more parameters
        // are queued.
        _eventsQueue = new Queue<Parameter>(QueueCapacity);
    }

    /// <summary>
    /// Arguments for a parameter value change notification.
    /// </summary>
    public sealed class ParameterChange : EventArgs
    {
        /// <summary>
        /// Both fields are set only in the constructor and exposed read-only, so an instance cannot
        /// change after the event is raised.
        /// </summary>
        private string _name;
        private int _value;

        /// <summary>
        /// Constructs a ParameterChange object.
        /// </summary>
        /// <param name="name">The name of the changed parameter.</param>
        /// <param name="value">The new value of the parameter.</param>
        public ParameterChange(string name, int value)
        {
            _name = name;
            _value = value;
        }

        /// <summary>
        /// The name of the changed parameter.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The new value of the parameter.
        /// </summary>
        public int Value
        {
            get { return _value; }
        }
    }
}
