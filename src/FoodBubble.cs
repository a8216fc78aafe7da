/*
 * A request bubble showing one ingredient; clicking it notifies its listeners only when that
 * ingredient is already in the pot.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodBubble : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite[] options;
    public Ingredients type;
    public List<IBubbleListener> listeners = new List<IBubbleListener>();

    public void Appear(int t)
    {
        type = (Ingredients)t;
        // options must be ordered like Ingredients, because the same index sets both the sprite
        // and the type.
        spriteRenderer.sprite = options[t];
    }

    public void Appear()
    {
        // Any ingredient that has a sprite in options can come up.
        var t = Random.Range(0, options.Length);
        Appear(t);
    }

    private void OnMouseDown()
    {
        if(Pot.instance.consumed.Contains(type))
        {
            foreach (var listener in listeners)
            {
                listener.Notify();
            }
        }
    }
}
