/*
 * Mirrors common logging calls with empty bodies, so every call bound here does nothing.
 */
using System;

#pragma warning disable 0109

public class Debug
{
    public Debug() { }

    public static void LogError(object message) { }
    public static void LogWarning(object message) { }
    public static void Log(object message) { }
    public static void LogException(Exception exception) { }
}
