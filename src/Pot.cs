/*
 * Collects ingredients dropped into it and hands them over as one recipe when a request is served.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pot : MonoBehaviour
{
    public List<Ingredients> consumed = new List<Ingredients>();
    public static Pot instance;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only dragged inventory items carry a UISpawner. Each drop takes one from the slot,
        // records the type (duplicates are kept), and frees a spawn slot for that type.
        var ui = collision.gameObject.GetComponent<UISpawner>();
        if (ui != null)
        {
            ui.Consume();
            consumed.Add(ui.type);
            Food.Remove(ui.type);
            GameLoop.instance.cook.SetTrigger("stir");
        }
    }

    List<List<Ingredients>> oldRecipes = new List<List<Ingredients>>();
    /// <summary>
    /// Copies the collected list into oldRecipes, empties the pot so that the next request starts
    /// fresh, and reports success.
    /// </summary>
    public bool Spend()
    {
        var recipe = new List<Ingredients>();
        recipe.AddRange(consumed);
        oldRecipes.Add(recipe);
        consumed.Clear();
        return true;
    }
}
