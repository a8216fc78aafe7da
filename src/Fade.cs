/*
 * Fades an AudioSource in from silence to the volume set on it, after a delay, following a 1 − cos
 * curve.
 */
using UnityEngine;

public class Fade : MonoBehaviour
{
    public float fadeTime;
    public float delay;

    float t;
    bool fadingIn;
    float targetVolume;

    AudioSource source;

    private void Start()
    {
        source = GetComponent<AudioSource>();
        // The inspector volume becomes the fade target, so it has to be set before Start zeroes
        // it.
        targetVolume = source.volume;
        source.volume = 0;
        fadingIn = true;
    }

    private void Update()
    {
        if (fadingIn)
        {
            t += Time.deltaTime;
            var delta = t - delay;
            // delta is progress through the fade. It is negative during the delay, 0–1 during the
            // fade, and above 1 once the fade is done.
            delta /= fadeTime;

            if(delta > 0)
            {
                if (!source.isPlaying)
                {
                    source.Play();
                }

                // Halfway through, Ease(0.5) ≈ 0.29, so the volume is about 29% of the target; the
                // curve starts slow and ends fast.
                source.volume = Ease(Mathf.Clamp(delta, 0f, 1f)) * targetVolume;
                if(delta > 1)
                {
                    fadingIn = false;
                }
            }
        }
    }

    public float Ease(float x)
    {
        return 1 - Mathf.Cos(x * Mathf.PI * 0.5f);
    }
}
