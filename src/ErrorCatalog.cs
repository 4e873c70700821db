/*
 * Maps numeric error codes to message text in a static table built once, and serves as an
 * exception base that carries a code. Codes 0 through 20 and 64 through 71 have entries, and
 * GetErrorMessage returns a fallback text for any other code.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(true)]
public class ErrorCatalog : CodedException
{
  /// <summary>
  /// Filled only in the static constructor and only read afterward.
  /// </summary>
  private static Dictionary<int, string> errorMessages;

  static ErrorCatalog()
  {
    // Each code is added once. Add throws on a repeated key, which would make the type fail to
    // initialize.
    errorMessages = new Dictionary<int, string>();
    errorMessages.Add(0, StringResolver.ResolveString(-1191105191));
    errorMessages.Add(1, StringResolver.ResolveString(-1191105202));
    errorMessages.Add(2, StringResolver.ResolveString(-1191105179));
    errorMessages.Add(3, StringResolver.ResolveString(-1191105250));
    errorMessages.Add(4, StringResolver.ResolveString(-1191105224));
    errorMessages.Add(5, StringResolver.ResolveString(-1191105069));
    errorMessages.Add(6, StringResolver.ResolveString(-1191105076));
    errorMessages.Add(7, StringResolver.ResolveString(-1191105052));
    errorMessages.Add(8, StringResolver.ResolveString(-1191105125));
    errorMessages.Add(9, StringResolver.ResolveString(-1191105097));
    errorMessages.Add(10, StringResolver.ResolveString(-1191105106));
    errorMessages.Add(11, StringResolver.ResolveString(-1191105975));
    errorMessages.Add(12, StringResolver.ResolveString(-1191105949));
    errorMessages.Add(13, StringResolver.ResolveString(-1191106019));
    errorMessages.Add(14, StringResolver.ResolveString(-1191105991));
    errorMessages.Add(15, StringResolver.ResolveString(-1191106004));
    errorMessages.Add(16, StringResolver.ResolveString(-1191105847));
    errorMessages.Add(17, StringResolver.ResolveString(-1191105824));
    errorMessages.Add(18, StringResolver.ResolveString(-1191105894));
    errorMessages.Add(19, StringResolver.ResolveString(-1191105865));
    errorMessages.Add(20, StringResolver.ResolveString(-1191105712));
    // The table skips 21 to 63, so those codes get the fallback.
    errorMessages.Add(64, StringResolver.ResolveString(-1191105718));
    errorMessages.Add(65, StringResolver.ResolveString(-1191105767));
    errorMessages.Add(66, StringResolver.ResolveString(-1191105750));
    errorMessages.Add(67, StringResolver.ResolveString(-1191105544));
    errorMessages.Add(68, StringResolver.ResolveString(-1191105658));
    errorMessages.Add(69, StringResolver.ResolveString(-1191106474));
    errorMessages.Add(70, StringResolver.ResolveString(-1191106433));
    errorMessages.Add(71, StringResolver.ResolveString(-1191106502));
  }

  /// <summary>
  /// Only forwards the code. The message text is looked up separately through GetErrorMessage.
  /// </summary>
  public ErrorCatalog(int errorCode) : base(errorCode)
  {
  }

  public static string GetErrorMessage(int errorCode)
  {
    string message;
    // TryGetValue avoids a KeyNotFoundException, so an unknown code such as 30 returns the
    // fallback instead of throwing.
    if (!errorMessages.TryGetValue(errorCode, out message))
      message = StringResolver.ResolveString(-1191106315);
    return message;
  }
}
