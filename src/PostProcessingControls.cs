/*
 * Plays a lightning flash by animating the URP Bloom threshold of this object's Volume, and starts
 * a delayed thunder sound. Ligtning sets the static instance's timer and flag. Update then runs a
 * drop phase up to t = 1 and a rise phase from 1 to 2, and then resets.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class PostProcessingControls : MonoBehaviour
{
    private Bloom bloom;
    public static PostProcessingControls instance;
    public AudioSource thunder;

    public float delay;
    public float timeToFlash;
    public float timeToDie;
    public float t;
    public bool isLightning;
    public bool thundered;

    void Start()
    {
        instance = this;
        var volume = GetComponent<UnityEngine.Rendering.Volume>();
        // If the profile has no Bloom, bloom stays null and Update does nothing.
        volume.sharedProfile.TryGet<Bloom>(out bloom);
    }

    public static void Ligtning()
    {
        instance.t = 0;
        instance.isLightning = true;
    }

    void Update()
    {
        if (bloom != null && isLightning)
        {
            if(!thundered)
            {
                // thundered makes the sound start only once per flash.
                thunder.PlayDelayed(delay);
                thundered = true;
            }

            t += Time.deltaTime;

            if (t > 1f)
            {
                if (t > 2)
                {
                    // Ends at threshold 1 and clears the flags so that the next call starts fresh.
                    bloom.threshold.SetValue(new UnityEngine.Rendering.NoInterpMinFloatParameter(1, 0, true));
                    isLightning = false;
                    thundered = false;
                    t = 0;
                }
                else
                {
                    // From t = 1 to 2, the threshold rises along a sine curve from 0 to 1.
                    var r = EaseSin(t - 1);
                    bloom.threshold.SetValue(new UnityEngine.Rendering.NoInterpMinFloatParameter(r, 0, true));
                }
            }
            else
            {
                // Ease overshoots 1 past x ≈ 0.91, where 0.3 + 0.7(1 − r) would drop below 0.3. In
                // that case the threshold is pinned at 0.3 and t jumps to 1 to begin the rise. For
                // example, at x = 0.5, r ≈ 0.766 and the threshold ≈ 0.46.
                var r = Ease(t / timeToFlash);

                if(0.3f + 0.7f * (float)(1 - r) < 0.3)
                {
                    bloom.threshold.SetValue(new UnityEngine.Rendering.NoInterpMinFloatParameter(0.3f, 0, true));
                    t = 1f;
                    return;
                }

                bloom.threshold.SetValue(new UnityEngine.Rendering.NoInterpMinFloatParameter(0.3f + 0.7f * (float)(1 - r), 0, true));
            }
        }
    }

    public static double Ease(float x)
    {
        // Three segments, with breakpoints at 1/2.75 and 2/2.75. The last segment keeps rising as
        // x grows; for example, Ease(1) = 1.1875.
        var n1 = 7.5625;
        var d1 = 2.75;

        if (x < 1 / d1)
            return n1 * x * x;

        if (x < 2 / d1)
            return n1 * (x - 1.5 / d1) * (x - 1.5 / d1) + 0.75;

        return n1 * (x - 2.25 / d1) * (x - 2.25 / d1) + 0.9375;
    }

    public static float EaseSin(float x)
    {
        return Mathf.Sin((x * Mathf.PI) / 2);
    }
}
