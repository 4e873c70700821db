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
    private NameIndex _cache;
    private int _seqRateMin = 128, _seqRateMax = 20;
    private Patch _routingPolicy;
    private bool _isSeqNotifying;
    private bool _terminating = true;
    public event EventHandler<ParameterChange> ParameterChanged;
    protected ControllerTarget primaryTarget;
    protected ControllerCatalog secondaryTarget;
    protected ControllerCatalog tertiaryTarget;

    /// <summary>
    /// Writes each patch of a bundle file to its own file in a folder.
    /// </summary>
    /// <param name="SongName">The bundle file.</param>
    /// <param name="ProgramID">The folder.</param>
    /// <returns>Enumeration of names and their patches.</returns>
    public abstract IEnumerable<Tuple<string, Patch>> ExtractPagesToDirectory(string SongName, string ProgramID);

    public ControllerBase()
    {
        // Runs before _cache and _eventsQueue are created, so it must not use either.
        _routingPolicy = GenerateRoutingPolicy();
        _cache = new NameIndex();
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
