/*
 * Wraps UnityEngine.Debug behind static switches, so logs, warnings, errors, asserts, pauses and
 * exception logs pass through only when their flag is on. Because this class sits in the global
 * namespace, unqualified Debug calls in global-namespace code such as ZCV reach it instead of
 * UnityEngine.Debug. That is why each body names UnityEngine.Debug in full.
 */
using UnityEngine;
using System;

public static class Debug
{
    /// <summary>
    /// Every switch starts false, so the gated calls do nothing until some code turns them on.
    /// </summary>
    public static bool useLog = false;
    public static bool useLogWarning = false;
    public static bool useLogError = false;
    public static bool useAssert = false;
    public static bool useBreak = false;
    public static bool useExcept = false;

    private static System.Text.StringBuilder strLog = new System.Text.StringBuilder();

    public static bool isDebugBuild
    {
        get
        {
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    public static void Log(object message)
    {
        if (useLog)
        {
            UnityEngine.Debug.Log(message);
        }
    }


    /// <summary>
    /// Unlike the single-argument overload, this one forwards without checking useLog.
    /// </summary>
    public static void Log(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    public static void LogError(object message)
    {
        if (useLogError)
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (useLogError)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }

    public static void LogWarning(object message)
    {
        if (useLogWarning)
        {
            // ToString is called on message, so a null message throws once warnings are enabled.
            UnityEngine.Debug.LogWarning(message.ToString());
        }
    }


    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (useLogWarning)
        {
            UnityEngine.Debug.LogWarning(message.ToString(), context);
        }
    }


    /// <summary>
    /// Conditional removes these calls, argument evaluation included, from builds where
    /// UNITY_EDITOR is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }


    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition)
    {
        // With useAssert on, a false condition throws a plain Exception that carries no message.
        if (useAssert & !condition)
        {
            throw new System.Exception();
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Break()
    {
        if (useBreak)
        {
            UnityEngine.Debug.Break();
        }
    }


    public static void LogException(Exception exception)
    {
        if (useExcept)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
}
