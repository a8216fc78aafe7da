/*
 * Builds the game's scene in code and drives it from console lines. The constructor creates every
 * object the game's scripts expect, wires their references, and keeps in public fields whatever
 * the commands and tests read. Main passes each input line to Run. Run either steps Host in 1/60 s
 * frames or acts out a click, drag or mouse move by calling the game's handlers directly or
 * through SendMessage. Look prints the state a player would see.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds in code the scene that Unity would load, with blank placeholder
/// sprites, and turns typed commands into the input Unity would deliver.
/// </summary>
public class Example
{
    public GameLoop loop;
    public Pot pot;
    /// <summary>
    /// Both arrays are indexed by (int)Ingredients; the constructor fills slot i with
    /// (Ingredients)i for i from 0 to 7.
    /// </summary>
    public Spawner[] spawners = new Spawner[8];
    public UISpawner[] items = new UISpawner[8];
    public Bloom bloom;
    public AudioSource music;
    public List<ParallaxLayer> layers = new List<ParallaxLayer>();
    public List<Animator> randomized = new List<Animator>();

    public static void Main()
    {
        var example = new Example();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            example.Run(line);
        }
    }

    public Example()
    {
        // Clears Host's object lists, so each new Example starts from an empty scene; otherwise a
        // second Example in one process would also run the first one's objects.
        Host.NewScene();
        // It is the first camera created, so the stub's Camera.main picks it.
        Make("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        // One named blank sprite per enum name, in declaration order; sprites[i] is used for
        // (Ingredients)i, so the enum needs at least eight names.
        var sprites = System.Enum.GetNames(typeof(Ingredients)).Select(n => new Sprite { name = n }).ToArray();

        loop = Make("Game Loop").AddComponent<GameLoop>();
        loop.bubbleCanvas = Make("Bubble Canvas").AddComponent<Canvas>();
        loop.bubbleCanvas.gameObject.AddComponent<Animator>();
        // Made inactive, so Host runs none of its behaviours and BubbleShown stays false until it
        // is activated.
        loop.speechBubble = Make("Speech Bubble", loop.bubbleCanvas.transform, false).AddComponent<SpeechBubble>();
        loop.bubbleText = Make("Text", loop.speechBubble.transform).AddComponent<TMP_Text>();
        loop.frogs = new Animator[3];
        loop.foodBubbles = new FoodBubble[3];
        for (int i = 0; i < 3; i++)
        {
            loop.frogs[i] = Randomized("Frog " + i);
            loop.foodBubbles[i] = Make("Food Bubble " + i, null, false).AddComponent<FoodBubble>();
            loop.foodBubbles[i].spriteRenderer = loop.foodBubbles[i].gameObject.AddComponent<SpriteRenderer>();
            loop.foodBubbles[i].gameObject.AddComponent<Animator>();
            loop.foodBubbles[i].options = sprites;
        }
        loop.cook = Randomized("Cook");

        pot = Make("Pot").AddComponent<Pot>();
        pot.gameObject.AddComponent<Collider2D>();
        pot.transform.position = new Vector3(0, -2, 0);

        for (int i = 0; i < 8; i++)
        {
            var type = (Ingredients)i;
            // Inactive and parentless, this Food is used here only as the spawner's prefab, so
            // Host never runs it.
            var food = Make(type + " food", null, false).AddComponent<Food>();
            food.gameObject.AddComponent<SpriteRenderer>().sprite = sprites[i];

            items[i] = Make(type + " drag").AddComponent<UISpawner>();
            items[i].type = type;
            // x = 2i - 7 spaces the items two units apart from -7 to 7 (i = 3 gives -1); y = -4
            // leaves each one two units below the pot, so AtPot starts false.
            items[i].transform.position = new Vector3(2 * i - 7, -4, 0);
            items[i].gameObject.AddComponent<SpriteRenderer>();
            items[i].gameObject.AddComponent<Animator>();
            items[i].gameObject.AddComponent<Collider2D>();
            Make("Sprite", items[i].transform).AddComponent<SpriteRenderer>().sprite = sprites[i];

            var item = Make(type + " item").AddComponent<InventoryItemUI>();
            item.uiSpawner = items[i];
            item.sillhouette = Make("Silhouette", item.transform).AddComponent<Image>();
            item.pfp = Make(type + " portrait", item.transform).AddComponent<Image>();
            item.pfp.gameObject.AddComponent<Animator>();
            var counter = Make(type + " counter", item.transform);
            counter.AddComponent<Animator>();
            Make("Count", counter.transform).AddComponent<TMP_Text>().text = "0";

            spawners[i] = Make(type + " spawner").AddComponent<Spawner>();
            // Same x as the matching item, at y = 3; the Graphic child made at the end of this
            // loop is added before any food can be.
            spawners[i].transform.position = new Vector3(2 * i - 7, 3, 0);
            spawners[i].type = type;
            spawners[i].minTimeUntilSpawn = 2;
            spawners[i].maxTimeUntilSpawn = 6;
            spawners[i].maxTimeUntilFirstSpawn = 4;
            spawners[i].ui = item;
            spawners[i].prefab = food;
            Make("Graphic", spawners[i].transform).AddComponent<SpriteRenderer>();
        }

        var controls = Make("Post Processing").AddComponent<PostProcessingControls>();
        controls.delay = 1;
        controls.timeToFlash = 1;
        controls.thunder = Make("Thunder", controls.transform).AddComponent<AudioSource>();
        bloom = new Bloom();
        var profile = new VolumeProfile();
        profile.components.Add(bloom);
        controls.gameObject.AddComponent<Volume>().sharedProfile = profile;

        music = Make("Music").AddComponent<AudioSource>();
        music.volume = 0.6f;
        var fade = music.gameObject.AddComponent<Fade>();
        fade.delay = 2;
        fade.fadeTime = 4;

        foreach (var amount in new[] { 0.2f, 0.5f, 1f })
        {
            var layer = Make("Background " + amount).AddComponent<ParallaxLayer>();
            layer.parallaxAmount = amount;
            layer.transform.position = new Vector3(0, 0, 10 * amount);
            layers.Add(layer);
        }
    }

    /// <summary>
    /// An inactive object hides its own behaviours from Host, and through activeInHierarchy those
    /// of all its children too.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    Animator Randomized(string name)
    {
        var animator = Make(name).AddComponent<Animator>();
        animator.gameObject.AddComponent<AnimationRandomizer>().maxSpeedModifier = 0.4f;
        randomized.Add(animator);
        return animator;
    }

    /// <summary>
    /// Needs both the bubble to be active and in to be the canvas animator's latest trigger; with
    /// no trigger yet, LastOrDefault gives null and the bubble counts as hidden.
    /// </summary>
    public bool BubbleShown => loop.speechBubble.gameObject.activeInHierarchy
        && loop.bubbleCanvas.GetComponent<Animator>().triggers.LastOrDefault() == "in";

    public void Run(string line)
    {
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        var command = words.FirstOrDefault();
        var argument = words.Skip(1).FirstOrDefault();
        Ingredients type;
        // Runs round(seconds * 60) frames of 1/60 s: wait 0.1 gives 6 frames, wait 0.0167 gives 1,
        // and anything up to 1/120 s gives none.
        if (command == "wait" && words.Length == 2 && float.TryParse(argument, out var seconds))
        {
            for (int i = 0; i < System.Math.Round(seconds * 60); i++)
            {
                Host.Frame(1 / 60f);
            }
        }
        else if (line.Trim() == "click bubble")
        {
            if (BubbleShown)
            {
                loop.speechBubble.OnClicked();
            }
            else
            {
                System.Console.WriteLine("The speech bubble is hidden.");
            }
        }
        else if (command == "pick" && Ingredient(argument, out type))
        {
            // Checked first because GetChild(1) would be out of range when only the graphic child
            // is there.
            if (Lies(type))
            {
                // Child 1 is the first food added after the graphic; an empty PointerEventData is
                // passed as the click.
                spawners[(int)type].transform.GetChild(1).GetComponent<Food>().OnPointerClick(new PointerEventData());
            }
            else
            {
                System.Console.WriteLine($"No {type} lies at its spawner.");
            }
        }
        else if (command == "drag" && Ingredient(argument, out type))
        {
            var item = items[(int)type];
            // Taken before the move, so the trigger below is sent only when this drag brings the
            // item to the pot, not when it already lay there.
            var wasIn = AtPot(item);
            item.gameObject.SendMessage("OnMouseDown");
            // With the camera at the origin, the pot at (0, -2) maps to screen (960, 324), since
            // the stub's halfWidth is 5 * 1920 / 1080 and its halfHeight is 5.
            Input.mousePosition = Camera.main.WorldToScreenPoint(pot.transform.position);
            item.gameObject.SendMessage("OnMouseDrag");
            // No physics runs here, so the pot's trigger message is sent by hand; if OnMouseDrag
            // left the item in place, the pot gets nothing.
            if (!wasIn && AtPot(item))
            {
                pot.gameObject.SendMessage("OnTriggerEnter2D", item.GetComponent<Collider2D>());
            }
            item.gameObject.SendMessage("OnMouseUp");
        }
        else if (command == "serve" && words.Length == 2 && int.TryParse(argument, out var n))
        {
            if (n < 0 || n >= loop.foodBubbles.Length)
            {
                System.Console.WriteLine($"There is no food bubble {n}.");
            }
            else if (loop.foodBubbles[n].gameObject.activeInHierarchy)
            {
                loop.foodBubbles[n].gameObject.SendMessage("OnMouseDown");
            }
            else
            {
                System.Console.WriteLine($"Food bubble {n} is hidden.");
            }
        }
        else if (command == "mouse" && words.Length == 3 && float.TryParse(argument, out var x) && float.TryParse(words[2], out var y))
        {
            // Raw screen pixels, not checked against the 1920 x 1080 screen; mouse 960 540 is its
            // centre.
            Input.mousePosition = new Vector3(x, y, 0);
        }
        else if (command == "parallax" && (argument == "on" || argument == "off") && words.Length == 2)
        {
            // A static flag, shared by every layer and kept across Example instances.
            ParallaxLayer.parallaxEnabled = argument == "on";
        }
        else if (line.Trim() == "look")
        {
            Look();
        }
        else if (command == "pick" || command == "drag")
        {
            // Reached only when pick or drag had a missing or unknown ingredient, since valid ones
            // matched above.
            System.Console.WriteLine($"Unknown ingredient: {argument}. Known: {string.Join(", ", System.Enum.GetNames(typeof(Ingredients)))}.");
        }
        else if (command != null)
        {
            System.Console.WriteLine($"Unknown command: {line.Trim()}");
        }
    }

    /// <summary>
    /// The spawner's first child is its own graphic; a second one is food lying there.
    /// </summary>
    public bool Lies(Ingredients type) => spawners[(int)type].transform.childCount > 1;

    static bool Ingredient(string name, out Ingredients type)
    {
        // Ignores case and also parses numbers, so pick 3 means (Ingredients)3; IsDefined rejects
        // numbers outside the enum, and a missing name fails to parse.
        return System.Enum.TryParse(name, true, out type) && System.Enum.IsDefined(type);
    }

    bool AtPot(UISpawner item)
    {
        var from = item.transform.position;
        var to = pot.transform.position;
        // A square test, strictly under one unit on x and on y: (0.5, -2.9) counts as at the pot
        // at (0, -2), while (1, -2) does not.
        return System.Math.Abs(from.x - to.x) < 1 && System.Math.Abs(from.y - to.y) < 1;
    }

    void Look()
    {
        System.Console.WriteLine(BubbleShown ? $"Speech bubble: \"{loop.bubbleText.text}\"" : "Speech bubble: hidden");
        foreach (var bubble in loop.foodBubbles.Where(b => b.gameObject.activeInHierarchy))
        {
            System.Console.WriteLine($"{bubble.name} asks for {bubble.type}");
        }
        var lying = spawners.Select(s => s.type).Where(Lies);
        System.Console.WriteLine($"Lying: {string.Join(", ", lying)}");
        System.Console.WriteLine($"Inventory: {string.Join(", ", spawners.Select(s => $"{s.type} {s.ui.GetCount()}"))}");
        System.Console.WriteLine($"Pot: {string.Join(", ", pot.consumed)}");
        System.Console.WriteLine($"Bloom threshold: {bloom.threshold.value:0.00}");
        System.Console.WriteLine(music.isPlaying ? $"Music: playing at volume {music.volume:0.00}" : "Music: silent");
        foreach (var layer in layers)
        {
            var position = layer.transform.position;
            System.Console.WriteLine($"{layer.name}: ({position.x:0.00}, {position.y:0.00})");
        }
        System.Console.WriteLine($"Animation speeds: {string.Join(", ", randomized.Select(a => $"{a.name} {a.speed:0.00}"))}");
    }
}
