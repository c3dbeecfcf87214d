// Stand-in for DebugConsole, the outside in-game log viewer. There is no screen here; the log
// already goes to standard output, so starting the console only says so.
using UnityEngine;

public static class DebugConsole
{
    public static void StartDebugConsole(bool onlyShowError)
    {
        Debug.Log("DebugConsole started, onlyShowError = " + onlyShowError);
    }
}
