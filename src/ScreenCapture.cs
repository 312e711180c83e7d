/*
 * Captures the screen into one shared texture and later writes it to disk as a PNG. Take needs an
 * active MonoBehaviour to run the coroutine. The capture waits for the end of the frame so that
 * the finished frame is read, and the callback runs after the pixels are copied. Save encodes the
 * texture, frees it and writes a fixed file; it does nothing if no capture is waiting.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public static class ScreenCapture
{
    public static void Take(MonoBehaviour ctrl, UnityAction postTakeCallback = null)
    {
        ctrl.StartCoroutine(StartTake(postTakeCallback));
    }

    static Texture2D texture;

    static IEnumerator StartTake(UnityAction postTakeCallback)
    {
        yield return new WaitForEndOfFrame();

        // Each new capture frees the previous texture, so only the latest one is kept.
        if (texture != null)
            UnityEngine.Object.Destroy(texture);

        var screenWidth = Screen.width;
        var screenHeight = Screen.height;

        texture = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);

        if (postTakeCallback != null)
            postTakeCallback();
    }

    public static void Save()
    {
        if (texture == null)
            return;

        texture.Apply();

        byte[] bytes = texture.EncodeToPNG();
        UnityEngine.Object.Destroy(texture);

        texture = null;

        File.WriteAllBytes(SavedFilePath, bytes);

        Debug.Log(SavedFilePath);
    }

    public static string SavedFilePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "CaptureScreen.png");
        }
    }

}
