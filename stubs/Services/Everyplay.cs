// Stand-in for the Everyplay replay SDK: there is no recording service, so none of its events is
// ever raised; calls are logged.
using System;
using UnityEngine;

public static class Everyplay
{
    public static event Action<Texture2D, bool> ThumbnailTextureReady;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;

    static Everyplay()
    {
        UnityHost.Resetting += clear;
    }

    private static void clear()
    {
        ThumbnailTextureReady = null;
        RecordingStarted = null;
        RecordingStopped = null;
    }

    public static void SetThumbnailTargetTexture(Texture2D texture)
    {
        Debug.Log("Everyplay.SetThumbnailTargetTexture " + (texture == null ? "none" : texture.width + "x" + texture.height));
    }

    public static void TakeThumbnail()
    {
        Debug.Log("Everyplay.TakeThumbnail");
    }
}
