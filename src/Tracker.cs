using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Index of names to values, with a reverse lookup from values to names.
/// </summary>
public sealed partial class NameIndex : ICollection<ParameterEntry>, IEnumerator<ParameterEntry>
{
    /// <summary>
    /// Record overlay object internally initialized on first MoveNext() call. 
    /// </summary>
    private ParameterEntry _record;

    /// <summary>
    /// Enumerator object for IEnumerable: Dictionary cached.
    /// </summary>
    private Dictionary<string, int>.Enumerator _recordsEnumerator;
    
    /// <summary>
    /// A reverse lookup table of values to entry names.
    /// </summary>
    private Dictionary<int, List<string>> _namesByValue;
    
    /// <summary>
    /// A cache from entry name to value lookups.
    /// </summary>
    private Dictionary<string, int> _recordsCache;
    
    /// <summary>
    /// Threading barrier.
    /// </summary>
    private object _lock;

    /// <summary>
    /// Constructor for new object instance.
    /// </summary>
    public NameIndex()
    {
        // 128 is only the starting size; both dictionaries grow as entries are added.
        _namesByValue = new Dictionary<int, List<string>>(128);
        // Reverse lookup dictionary of { value : name(s) }

        _recordsCache = new Dictionary<string, int>(128);
        // Dictionary of all entries

        _record = null;
        // Initial state.

        _lock = new object();
        // Barrier.

    }

    /// <summary>
    /// Add a record to the cache.
    /// </summary>
    /// <param name="record">The entry to add.</param>
    public void Add(ParameterEntry record)
    {
        lock (_lock)
        {
            // Removing first means adding the same name and value twice lists the name once under
            // that value, not twice.
            Remove(record);
            _recordsCache[record.Name] = record.Value;

            List<string> records;
            // Several names may share one value, so each value maps to a list of names.
            if (_namesByValue.TryGetValue(record.Value, out records))
                records.Add(record.Name);
            else
            {
                var newRecords = new List<string>();
                newRecords.Add(record.Name);
                _namesByValue.Add(record.Value, newRecords);
            }
        }
    }

    /// <summary>
    /// Clears the contents of the record cache.
    /// </summary>
    public void Clear()
    {
        lock(_lock)
        {
            _recordsCache.Clear();
            _namesByValue.Clear();
        }
    }

    /// <summary>
    /// Fetches the existence of a record.
    /// </summary>
    /// <param name="record">The record to query.</param>
    /// <returns>Not supported.</returns>
    public bool Contains(ParameterEntry record)
    {
        lock(_lock)
            throw new NotImplementedException();
    }

    /// <summary>
    /// Copies the contents of this collection to an Array.
    /// </summary>
    /// <param name="array">The target array.</param>
    /// <param name="arrayIndex">The array index to begin from.</param>
    public void CopyTo(ParameterEntry[] array, int arrayIndex)
    {
        lock(_lock)
            throw new NotImplementedException();
    }

    /// <summary>
    /// Number of IEnumerable elements within cache.
    /// </summary>
    public int Count
    {
        // Counts names in the forward map, not values in the reverse map.
        get
        {
            lock (_lock)
            {
                return _recordsCache.Count;
            }
        }
    }

    /// <summary>
    /// Locking state of the cache.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            lock (_lock)
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Removes an entry from the internal cache.
    /// </summary>
    /// <param name="record">The record to remove from the internal cache.</param>
    /// <returns>True on success.</returns>
    public bool Remove(ParameterEntry record)
    {
        // Returns true whether or not the name was present. A value whose last name is removed
        // keeps an empty list in the reverse map.
        lock(_lock)
        {
            int value;
            // The reverse list is looked up by the value the name was added with, whatever the
            // value on the given record.
            if (!_recordsCache.TryGetValue(record.Name, out value))
                value = record.Value;
            _recordsCache.Remove(record.Name);
            List<string> records;
            if (_namesByValue.TryGetValue(value, out records))
                records.Remove(record.Name);
            return true;
        }

    }
    
    /// <summary>
    /// Implements the IEnumerable pattern to iterate entries as they change over course of execution.
    /// </summary>
    /// <returns>NameIndex object as IEnumerator.</returns>
    public IEnumerator<ParameterEntry> GetEnumerator()
    {
        // The index is its own enumerator, so only one traversal is in progress at a time; each
        // call restarts it over the forward map.
        lock (_lock)
        {
            _recordsEnumerator = _recordsCache.GetEnumerator();
            return this;
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    object System.Collections.IEnumerator.Current
    {
        get { return Current; }
    }

    /// <summary>
    /// The value of an entry; 128, which no controller number has, when the name has no entry.
    /// </summary>
    public int this[string name]
    {
        get
        {
            lock (_lock)
            {
                int value;
                return _recordsCache.TryGetValue(name, out value) ? value : 128;
            }
        }
    }

    /// <summary>
    /// The names of the entries with this value, or null when there are none.
    /// </summary>
    public List<string> GetNamesForValue(int value)
    {
        lock (_lock)
        {
            List<string> records;
            return _namesByValue.TryGetValue(value, out records) && records.Count > 0 ? new List<string>(records) : null;
        }
    }

    /// <summary>
    /// IEnumerable convenience accessor to the overlay entry.
    /// </summary>
    public ParameterEntry Current
    {
        // Returns the same shared object on every step; a caller that keeps it sees it change on
        // the next MoveNext.
        get { lock (_lock) return _record; }
    }

    /// <summary>
    /// Empty routine.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Cache support for IEnumerable uniform traversal.
    /// </summary>
    /// <returns>False if end of collection, else true.</returns>
    public bool MoveNext()
    {
        lock(_lock)
        {
            var moved = _recordsEnumerator.MoveNext();

            // After the last entry, _record becomes null, so Current returns null once the
            // traversal ends.
            if (moved)
            {
                // Created on the first successful move and then reused for every later entry.
                if (_record == null) 
                    _record = new ParameterEntry(null, int.MinValue);
                _record.Name = _recordsEnumerator.Current.Key;
                _record.Value = _recordsEnumerator.Current.Value;
            }
            else
                _record = null;

            return moved;
        }
    }

    /// <summary>
    /// Cache support for IEnumerable reset.
    /// </summary>
    public void Reset()
    {
        lock(_lock)
            throw new NotImplementedException();
    }
}

/// <summary>
/// Name and value entry.
/// </summary>
public sealed class ParameterEntry
{
    /// <summary>
    /// The name of the entry.
    /// </summary>
    public string Name;

    /// <summary>
    /// The value of the entry.
    /// </summary>
    public int Value;
   

    /// <summary>
    /// Constructs a ParameterEntry instance.
    /// </summary>
    /// <param name="name">The name of the entry.</param>
    /// <param name="value">The value of the entry.</param>
    public ParameterEntry(string name, int value)
    {
        Name = name;
        Value = value;
    }
}
