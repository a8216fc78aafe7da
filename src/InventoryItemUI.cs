/*
 * One inventory slot: it counts how many of an ingredient the player holds and animates the
 * counter and portrait as the count changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryItemUI : MonoBehaviour
{
    public UISpawner uiSpawner;
    public Image sillhouette;
    public Image pfp;
    private TMP_Text count;
    private int counter;

    public Animator countAnim;
    public Animator pfpAnim;

    private void Start()
    {
        count = GetComponentInChildren<TMP_Text>();
        // Links back to the UISpawner so that dragging and consuming can read and change this
        // count.
        uiSpawner.ui = this;
        // GetComponentInChildren checks the spawner's own SpriteRenderer first. UISpawner.Awake,
        // which runs before this Start, copies its child's sprite onto that renderer.
        pfp.sprite = uiSpawner.GetComponentInChildren<SpriteRenderer>().sprite;
        sillhouette.sprite = uiSpawner.GetComponentInChildren<SpriteRenderer>().sprite;
        countAnim = count.transform.parent.gameObject.GetComponent<Animator>();
        pfpAnim = pfp.GetComponent<Animator>();
    }

    public void Add()
    {
        counter++;
        UpdateCounter();
        // The portrait shows when the count goes from 0 to 1 and hides when it goes from 1 to 0.
        // Take has no lower bound, and UISpawner only starts a drag when GetCount is above zero.
        if(counter == 1 && pfpAnim != null)
        {
            pfpAnim.SetTrigger("show");
        }
    }

    public void Take()
    {
        counter--;
        UpdateCounter();

        if (counter == 0 && pfpAnim != null)
        {
            pfpAnim.SetTrigger("hide");
        }
    }

    void UpdateCounter()
    {
        count.text = counter.ToString();

        if (countAnim != null)
        {
            countAnim.SetTrigger("update");
        }
    }

    public int GetCount()
    {
        return counter;
    }
}
