using System;
using System.IO;

public sealed partial class FileLock : IDisposable
{
    /// <summary>
    /// Holds a write lock on the file at directory combined with path; the file is created if
    /// missing and deleted when the lock is released.
    /// </summary>
    public FileLock(string directory, string path)
    {
        this.directory = directory;
        this.path = path;
        this.lockState = LockState.Invalid();
    }

    private string FullPath() 
    { 
        return Path.Combine(this.directory, this.path); 
    }

    readonly object syncroot_ = new object();

    public void OpenFile()
    {
        lock (this.syncroot_)
        {
            // Only one lock is taken at a time; calling again while locked does nothing.
            if (!this.lockState.IsValid())
            {
                // The stream is null when the file is locked elsewhere; the state then stays
                // invalid, so a later call tries again.
                FileStream stream = FileLock.LockFileForWriting(this.FullPath());
                LockState state = default(LockState);
                state.SetValid(stream != null);
                state.SetHandle(stream);
                this.lockState = state;
            }
        }
    }

    public void CommitFile()
    {
        lock (this.syncroot_)
        {
            if (this.lockState.IsValid() &&
                this.lockState.Handle() != null)
            {
                FileLock.UnlockFile(this.lockState.Handle(), this.FullPath());
                this.lockState = LockState.Invalid();
            }
        }
    }

    /// <summary>
    /// Probing a free file opens it and then deletes it, so the file is gone after a false result.
    /// </summary>
    public bool IsFileInUse()
    { 
        if (!File.Exists(this.FullPath()))
        {
            return false;
        }

        FileStream fileStream = FileLock.LockFileForWriting(this.FullPath());
        if (fileStream == null)
        {
            //----YES! File IS locked for writing by another FileStream
            return true;
        }
        else
        {
            //----File is not locked.  For safety, close and dispose FileStream immediately.
            FileLock.UnlockFile(fileStream, this.FullPath());
            return false;
        }
    }

    private static FileStream LockFileForWriting(string filePath)
    {
        FileStream writeLockFileStream;
        try
        {
            //----Create FileStream and lock file for writing (read access may remain)
            writeLockFileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }
        catch //--any exception means file is locked or not accessible
        { 
            return null; 
        }

        return writeLockFileStream;
    }

    private static void UnlockFile(FileStream writeLockFileStream, string filePath)
    {
        //----Close lock file and destroy FileStream
        writeLockFileStream.Close();
        writeLockFileStream.Dispose();

        //----Remove lock file (assumes no other stream still has the file open)
        try
        {
            // The file is deleted on every unlock, including files that existed before the lock
            // was taken.
            File.Delete(filePath);
        }
        catch { } //--best effort to clean up after ourselves.
    }
    #region IDisposable Members - use when wrapping in using statement

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        //----Calls on FileLock are not reliable from a destructor.   
        if (disposing && this.lockState.IsValid())
        {
            //--just kill the lock.
            this.CommitFile();
        }

        this.disposed = true;
    }

    ~FileLock()
    {
        this.Dispose(false);
    }
    #endregion

    #region Private Data - alias, path, locked stream/handle

    private bool disposed;
    private string directory;
    private string path;
    private LockState lockState;
    
    #endregion

    #region LockState internal structure

    private partial struct LockState
    {
        bool valid;
        FileStream handle; //--FileStream on locked file, if locked

        public static LockState Invalid() { return default(LockState); }
        public bool IsValid() { return valid; }
        public void SetValid(bool value) { valid = value; }
        public void SetHandle(FileStream value) { handle = value; }
        public FileStream Handle() { return handle; }
    }

    #endregion
}
