/*
 * Handles clicks on the speech bubble: fires any lightning queued by Story.Next, then notifies
 * every registered state.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeechBubble : MonoBehaviour
{
    public List<IBubbleListener> listeners = new List<IBubbleListener>();
    public static bool scheduleLightning;

    public void OnClicked()
    {
        if(scheduleLightning)
        {
            // The flag is cleared first, so each marked story line gives exactly one flash.
            scheduleLightning = false;
            PostProcessingControls.Ligtning();
        }

        foreach (var listener in listeners)
        {
            listener.Notify();
        }
    }
}
