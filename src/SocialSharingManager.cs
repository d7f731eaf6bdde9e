/*
 * Opens the Android share intent through AndroidSocialGate, and passes the image only when one is
 * given.
 */
using UnityEngine;

public class SocialSharingManager
{
    public static void ShowNativeShareDialog(string caption, string message, Texture2D image = null)
    {

        if (image == null)
        {
            AndroidSocialGate.StartShareIntent(caption, message);
        }
        else
        {
            AndroidSocialGate.StartShareIntent(caption, message, image);
        }
    }
}
