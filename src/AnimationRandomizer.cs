/*
 * Starts each Animator at a random point on layer 0 with a randomized speed, so that copies of one
 * animation don't play in lockstep.
 */
using UnityEngine;

public class AnimationRandomizer : MonoBehaviour
{
    Animator anim;

    public float maxSpeedModifier;
    public float speedOffset;
    public bool randomOffset = true;

    private void Start()
    {
        anim = GetComponent<Animator>();
        anim.Play(0, 0, randomOffset ? Random.value : 0);
        // The speed spreads evenly around 1 + speedOffset. With maxSpeedModifier 0.4 and no
        // offset, it lands between 0.8 and 1.2.
        anim.speed = 1 + maxSpeedModifier * Random.value - maxSpeedModifier * 0.5f + speedOffset;
    }
}
