/// <summary>
/// Assertion helpers that throw when a condition is false; calls, including their arguments, are
/// compiled away unless DEBUG is defined.
/// </summary>
public class DebugUtils
{
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            throw new System.Exception();
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void AssertMsg(bool condition, string msg)
    {
        if (!condition)
        {
            throw new System.Exception(msg);
        }
    }
}
