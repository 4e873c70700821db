using System;

/// <summary>
/// An error the program reports to the user with its message.
/// </summary>
public class AppException : Exception
{
    public AppException(string message) : base(message)
    {
    }
}

/// <summary>
/// Thrown when a licence check fails.
/// </summary>
public class LoadException : Exception
{
    public LoadException(string message) : base(message)
    {
    }
}

/// <summary>
/// An exception that carries a numeric error code.
/// </summary>
public class CodedException : Exception
{
    private readonly int code;

    public CodedException(int code)
    {
        this.code = code;
    }

    public int GetCode()
    {
        return code;
    }
}
