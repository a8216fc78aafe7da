/*
 * Defines the ingredient types and the listener interface used across the game, plus the inventory
 * item that the player drags onto the pot. The item stays hidden at its start position. Pressing
 * it while its slot holds items shows a copy that follows the mouse. Releasing it, or dropping it
 * into the pot, plays "shrink", hides it after half a second and snaps it back.
 */
using UnityEngine;

/// <summary>
/// The numeric values 0–7 index Food.foodInstances and FoodBubble.options, so those arrays must
/// grow with any new member.
/// </summary>
public enum Ingredients
{
    Blueberry,
    Blue_Mushroom,
    Red_Mushroom,
    Strawberry,
    Raspberry,
    Fruitfly,
    Fat_fly,
    Mealworm
}

public interface IBubbleListener
{
    void Notify();
}

public class UISpawner : MonoBehaviour
{
    public Ingredients type;
    internal InventoryItemUI ui;
    private SpriteRenderer sr2;
    private Animator anim;
    private Vector3 originalPostion;
    private bool dragging;
    private bool ending;
    private float t;

    private void Awake()
    {
        // The item's own renderer takes the child's sprite, and both start hidden.
        // InventoryItemUI.Start reads this sprite, so it must be set here in Awake.
        var sr = GetComponent<SpriteRenderer>();
        sr2 = transform.GetChild(0).GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        sr.sprite = sr2.sprite;
        sr.enabled = false;
        sr2.enabled = false;
        originalPostion = transform.position;
    }

    private void Update()
    {
        if(ending)
        {
            t += Time.deltaTime;
            // After 0.5 s, the dragged copy hides and the item returns home; OnMouseDown is
            // ignored until then.
            if (t >= 0.5f)
            {
                t = 0;
                ending = false;
                sr2.enabled = false;
                transform.position = originalPostion;
            }
        }
    }

    void StartDrag()
    {
        // No drag starts from an empty slot, so a drop into Pot never calls Take on a count of
        // zero.
        if(this.ui.GetCount() <= 0)
        {
            return;
        }

        dragging = true;
        sr2.enabled = true;
        anim.ResetTrigger("shrink");
        anim.SetTrigger("grow");
    }
    
    void EndDrag()
    {
        dragging = false;
        ending = true;
        anim.ResetTrigger("grow");
        anim.SetTrigger("shrink");
    }

    void OnMouseDown()
    {
        if(ending)
        {
            return;
        }

        StartDrag();
    }

    void OnMouseDrag()
    {
        if (!dragging)
        {
            return;
        }

        // Only x and y follow the mouse; z stays as it was.
        var mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(mouse.x, mouse.y, transform.position.z);
    }

    void OnMouseUp()
    {
        if(!dragging)
        {
            return;
        }

        EndDrag();
    }

    public void Consume()
    {
        // Called by Pot on trigger entry. It ends the drag the same way a release would, then
        // removes one from the slot.
        EndDrag();
        this.ui.Take();
    }
}
