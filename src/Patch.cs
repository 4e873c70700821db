using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A sound: named parameters, a name and the MIDI channel it plays on.
/// </summary>
public class Patch
{
    private static readonly Random random = new Random();
    private readonly Hashtable parameters = new Hashtable();

    public string Name { get; private set; }

    public int Channel { get; set; }

    /// <summary>
    /// The parameters by name.
    /// </summary>
    public Hashtable GetAllParameters()
    {
        return parameters;
    }

    protected void Add(Parameter parameter)
    {
        parameters.Add(parameter.Name, parameter);
    }

    public void Rename(string name)
    {
        Name = name;
    }

    /// <summary>
    /// Gives every parameter a random value in its range, except those the settings name: they
    /// take the value given there, kept in range.
    /// </summary>
    public void Randomize(Dictionary<string, string> settings)
    {
        foreach (Parameter parameter in parameters.Values)
        {
            string text;
            int value;
            if (settings.TryGetValue(parameter.Name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                parameter.Value = Math.Max(parameter.Minimum, Math.Min(parameter.Maximum, value));
            }
            else
            {
                parameter.Value = Next(parameter.Minimum, parameter.Maximum);
            }
        }
    }

    /// <summary>
    /// A random number from minimum to maximum, both included.
    /// </summary>
    protected static int Next(int minimum, int maximum)
    {
        lock (random)
        {
            return random.Next(minimum, maximum + 1);
        }
    }
}
