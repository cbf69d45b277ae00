// Stand-in for the Android native plug-in's dialogs, messages, sharing and utilities (and its iOS dialog types).
using System;
using SA.Common.Pattern;
using UnityEngine;

public enum AndroidDialogResult
{
    YES,
    NO
}

public class AndroidDialog
{
    public string title;
    public string message;

    static AndroidDialog()
    {
        EngineLoop.Restarting += () => Current = null;
    }

    /// <summary>Host: the dialog waiting for an answer, or null.</summary>
    public static AndroidDialog Current { get; private set; }

    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidDialog Create(string title, string message)
    {
        // Only logs; no native dialog appears, and it waits until the host calls Answer.
        Debug.Log("[Dialog] " + title + ": " + message + " [YES/NO]");
        Current = new AndroidDialog { title = title, message = message };
        return Current;
    }

    /// <summary>Host: the player answers; the dialog closes.</summary>
    public void Answer(AndroidDialogResult result)
    {
        if (Current == this)
        {
            Current = null;
        }
        Debug.Log("[Dialog] answered " + result);
        ActionComplete?.Invoke(result);
    }
}

public static class AndroidMessage
{
    public static void Create(string title, string message)
    {
        Debug.Log("[Message] " + title + ": " + message);
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string package)
    {
        // Texture and package are ignored and no share sheet opens.
        Debug.Log("[Share] " + caption + ": " + message);
    }
}

public class AN_PackageCheckResult
{
    public bool IsSucceeded;
}

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    static AndroidNativeUtility()
    {
        EngineLoop.Restarting += () => OnPackageCheckResult = null;
    }

    public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

    public static void OpenAppRatingPage(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>No app is installed on the stand-in device.</summary>
    public void CheckIsPackageInstalled(string package)
    {
        // Always reports the package as missing, where the plug-in asks the device.
        Debug.Log("[Android] package '" + package + "' is not installed");
        OnPackageCheckResult?.Invoke(new AN_PackageCheckResult { IsSucceeded = false });
    }
}

public enum IOSDialogResult
{
    YES,
    NO
}

public class IOSDialog
{
    public event Action<IOSDialogResult> OnComplete;
}
