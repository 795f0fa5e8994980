using System;

// The game's log: every message goes to the engine's log (the player prints it on standard output).
public static class Logger
{
    public static void LogMsg(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    public static void LogWarning(object msg)
    {
        UnityEngine.Debug.LogWarning(msg);
    }

    public static void LogError(object msg)
    {
        UnityEngine.Debug.LogError(msg);
    }

    public static void LogException(Exception e)
    {
        UnityEngine.Debug.LogException(e);
    }

    public static void LogException(Exception e, string msg)
    {
        UnityEngine.Debug.LogError(msg);
        UnityEngine.Debug.LogException(e);
    }
}
