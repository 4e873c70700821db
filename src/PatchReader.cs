using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Reads a patch from a file into the model.
/// </summary>
public abstract class PatchReader
{
    /// <summary>
    /// Loads the first patch dump of the file into the patch.
    /// </summary>
    public virtual void Load(string fileName, Patch patch)
    {
        using (FileStream stream = File.OpenRead(fileName))
        {
            HeaderMatchingReader reader = new HeaderMatchingReader(stream);
            if (!reader.MoveNext())
            {
                throw new InvalidDataException("The file holds no patch: " + fileName);
            }
            ((ModMatrixEditor)patch).LoadFromBytes(reader.Current);
        }
    }
}

/// <summary>
/// A bundle: a file holding several patch dumps one after another.
/// </summary>
public sealed class BundleReader : PatchReader
{
    /// <summary>
    /// Every patch of the bundle, with the name it is filed under.
    /// </summary>
    internal ICollection<Tuple<string, Patch>> LoadMulti(string fileName)
    {
        List<Tuple<string, Patch>> patches = new List<Tuple<string, Patch>>();
        using (FileStream stream = File.OpenRead(fileName))
        {
            HeaderMatchingReader reader = new HeaderMatchingReader(stream);
            while (reader.MoveNext())
            {
                ModMatrixEditor patch = new ModMatrixEditor();
                patch.LoadFromBytes(reader.Current);
                patches.Add(new Tuple<string, Patch>(ModMatrixEditor.GetFilingName(reader.Current), patch));
            }
        }
        return patches;
    }
}

/// <summary>
/// A format that a single patch is saved in and loaded from.
/// </summary>
public abstract class PatchFileFormat : PatchReader
{
    public abstract void Save(string fileName, Patch patch);
}

/// <summary>
/// A single patch as a sysex file: the patch dump as it goes to the synth.
/// </summary>
public sealed class SysexFileFormat : PatchFileFormat
{
    public override void Save(string fileName, Patch patch)
    {
        File.WriteAllBytes(fileName, ((ModMatrixEditor)patch).SerializeToBytes());
    }
}
