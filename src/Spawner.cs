/*
 * Spawns one food item of its type as a child at random intervals once the static spawning flag is
 * on, with a per-type limit from Food's counter.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public float minTimeUntilSpawn;
    public float maxTimeUntilSpawn;
    public float maxTimeUntilFirstSpawn;

    private float maxTimeUntilNextSpawn;
    private float timeUntilNextSpawn;
    private float t;
    public static bool spawning;
    public Ingredients type;
    public InventoryItemUI ui;
    public Food prefab;

    void Start()
    {
        // The first wait uses maxTimeUntilFirstSpawn as its upper bound; later waits use
        // maxTimeUntilSpawn.
        maxTimeUntilNextSpawn = maxTimeUntilFirstSpawn;
        Reset();
        maxTimeUntilNextSpawn = maxTimeUntilSpawn;
    }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is added or reset.
    /// </summary>
    void Reset()
    {
        // The wait is uniform between the minimum and the current maximum. With min 2, max 5 and
        // Random.value 0.5, it comes to 3.5 seconds.
        timeUntilNextSpawn = (maxTimeUntilNextSpawn - minTimeUntilSpawn) * Random.value + minTimeUntilSpawn;
        t = 0;
    }

    void Update()
    {
        // Spawning waits until the spawner has exactly one child, so a spawned food must be picked
        // up before the next one appears. The timer also pauses while the type is at its cap.
        if(spawning && transform.childCount == 1 && Food.IsSpawnable(type))
        {
            t += Time.deltaTime;
            if (t > timeUntilNextSpawn)
            {
                Reset();
                Food.Add(type);
                var food = Instantiate(prefab, transform);
                food.gameObject.SetActive(true);
                food.type = type;
                food.ui = ui;
            }
        }
    }
}
