/*
 * Food that can be picked up: clicking it adds one to its inventory slot and destroys it, while
 * static per-ingredient counters cap how many of each type exist.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Food : MonoBehaviour, IPointerClickHandler
{
    public Ingredients type;
    public InventoryItemUI ui;

    public bool consumed;
    /// <summary>
    /// Indexed by Ingredients value; its size of 8 matches the eight enum members. Spawner
    /// increments a count on spawn and Pot decrements it when the ingredient lands in the pot, so a
    /// click alone doesn't lower it.
    /// </summary>
    public static int[] foodInstances = new int[8];
    public static int maxFoodInstances = 8;

    public void OnPointerClick(PointerEventData eventData)
    {
        ui.Add();
        Destroy(this.gameObject);
    }

    public static void Add(Ingredients type)
    {
        foodInstances[(int)type]++;
    }

    public static void Remove(Ingredients type)
    {
        foodInstances[(int)type]--;
    }

    public static bool IsSpawnable(Ingredients type)
    {
        return foodInstances[(int)type] < maxFoodInstances;
    }
}
