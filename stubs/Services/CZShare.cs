// Stand-in for the device's share sheet plugin: the text, picture and link are printed, then the
// activity is reported as completed.
using System;
using UnityEngine;

namespace CZPlugins
{
    public static class CZShare
    {
        public static void ShareWithBytes(string text, byte[] imageBytes, string url)
        {
            Debug.Log(string.Format("CZShare: \"{0}\", picture of {1} bytes, link {2}", text, imageBytes.Length, url));
            CZShareMonoBehaviour.OnActivityCompleted("share");
        }

        public static void Share(string text, string imagePath, string url)
        {
            Debug.Log(string.Format("CZShare: \"{0}\", picture {1}, link {2}", text, imagePath ?? "none", url));
            CZShareMonoBehaviour.OnActivityCompleted("share");
        }
    }
}

/// <summary>
/// In the plugin, the component that receives the share sheet's answers; here only its event.
/// </summary>
public static class CZShareMonoBehaviour
{
    public static event Action<string> ActivityWasCompleted;

    internal static void OnActivityCompleted(string activity)
    {
        if (ActivityWasCompleted != null)
            ActivityWasCompleted(activity);
    }
}
