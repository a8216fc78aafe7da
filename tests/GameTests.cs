/*
 * Plays the game end to end through Example and checks both its fields and the lines that
 * animators and audio print. Each test builds a fresh scene after resetting the static state that
 * outlives scenes, so tests must run one at a time. Small helpers chain typed commands into game
 * steps: getting past the opening dialogue, waiting for food and picking it, and serving whatever
 * a bubble asks for. All times are simulated frames of 1/60 s, not real time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, each through the example's scene and commands, then the rules they rest on.
/// </summary>
public class GameTests
{
    readonly Example game;
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Statics outlive each scene, so they are reset before a scene is built; tests that start
        // mid-story set Story.i after this.
        Story.i = 0;
        Food.foodInstances = new int[8];
        Spawner.spawning = false;
        SpeechBubble.scheduleLightning = false;
        ParallaxLayer.parallaxEnabled = false;
        // Captures what Animator, AudioSource and Run print; tests search it for lines such as
        // Frog 0: good.
        System.Console.SetOut(output);
        game = new Example();
    }

    void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            game.Run(line);
        }
    }

    int Count(Ingredients type) => game.spawners[(int)type].ui.GetCount();

    /// <summary>
    /// 15.1 s passes the moment the first line shows, and the two clicks pass both opening lines.
    /// </summary>
    void Open() => Run("wait 15.1", "click bubble", "wait 0.1", "click bubble", "wait 0.1");

    void Pick(Ingredients type)
    {
        // Waits in 0.1 s steps, at most 100 of them or 10 s, which is longer than the spawners' 6
        // s maximum wait.
        for (int i = 0; i < 100 && !game.Lies(type); i++)
        {
            Run("wait 0.1");
        }
        Run($"pick {type}");
    }

    void Serve(int bubble)
    {
        var type = game.loop.foodBubbles[bubble].type;
        Pick(type);
        Run($"drag {type}", "wait 0.6", $"serve {bubble}", "wait 0.6");
    }

    void ToStory()
    {
        Open();
        Serve(0);
    }

    /// <summary>
    /// wait 0.0167 is exactly one 1/60 s frame, so the list holds one reading taken after each
    /// frame.
    /// </summary>
    List<float> EachFrame(int frames, System.Func<float> read) => Enumerable.Range(0, frames).Select(_ =>
    {
        Run("wait 0.0167");
        return read();
    }).ToList();

    /// <summary>
    /// Gives -1 when no bubble is shown.
    /// </summary>
    int ShownRequest() => System.Array.FindIndex(game.loop.foodBubbles, b => b.gameObject.activeInHierarchy);

    [Fact]
    public void OpeningDialogueClosesIntoTheTutorialRequest()
    {
        // This is 894 frames, then 12 more, so the first line must appear between them.
        Run("wait 14.9");
        Assert.False(game.BubbleShown);
        Run("wait 0.2");
        Assert.True(game.BubbleShown);
        Assert.Equal("It's raining again.", game.loop.bubbleText.text);
        Run("click bubble", "wait 0.1");
        Assert.Equal("Let's make some food.", game.loop.bubbleText.text);
        Run("click bubble", "wait 0.1");
        Assert.False(game.BubbleShown);
        Assert.Contains("Bubble Canvas: out", output.ToString());
        Assert.Equal(0, ShownRequest());
    }

    [Fact]
    public void TutorialRequestAsksForTheBlueMushroomAndLeadsToTheStory()
    {
        Open();
        Assert.Equal(Ingredients.Blue_Mushroom, game.loop.foodBubbles[0].type);
        Assert.True(Spawner.spawning);
        Serve(0);
        Assert.True(game.BubbleShown);
        Assert.Equal(Story.story[0], game.loop.bubbleText.text);
        Assert.Equal(-1, ShownRequest());
    }

    [Fact]
    public void StoryLinesAndRequestsAlternate()
    {
        ToStory();
        // 0.4 s after the click the bubble is gone and no request shows yet; by 0.6 s one does.
        Run("click bubble", "wait 0.4");
        Assert.False(game.BubbleShown);
        Assert.Equal(-1, ShownRequest());
        Run("wait 0.2");
        var request = ShownRequest();
        output.GetStringBuilder().Clear();
        Serve(request);
        Assert.Contains($"Frog {request}: good", output.ToString());
        Assert.Equal(Story.story[1], game.loop.bubbleText.text);
    }

    [Fact]
    public void OnceTheStoryIsToldOnlyRequestsFollow()
    {
        // Starting at the last story line makes this round the final one.
        Story.i = Story.story.Length - 1;
        ToStory();
        Run("click bubble", "wait 0.6");
        Serve(ShownRequest());
        Assert.False(game.BubbleShown);
        Assert.NotEqual(-1, ShownRequest());
    }

    [Fact]
    public void EachSpawnerPutsItsFoodDownWithinItsFirstWait()
    {
        Open();
        Run("wait 1.8");
        // Timed against maxTimeUntilFirstSpawn = 4 in Example: nothing is there by 1.8 s, and food
        // lies at all eight spawners by 4.1 s.
        Assert.DoesNotContain(game.spawners, s => game.Lies(s.type));
        Run("wait 2.3");
        Assert.All(game.spawners, s => Assert.True(game.Lies(s.type)));
        Assert.All(Food.foodInstances, n => Assert.Equal(1, n));
        // Index 5 is Fruitfly; child 1 is the food, after the graphic.
        Assert.Equal(Ingredients.Fruitfly, game.spawners[5].transform.GetChild(1).GetComponent<Food>().type);
    }

    [Fact]
    public void SpawnerWaitsWhileItsFoodLiesAndStopsAtTheCap()
    {
        Open();
        Run("wait 10");
        // After 10 s each spawner still holds just one food, because it waits while food lies
        // there.
        Assert.All(game.spawners, s => Assert.Equal(2, s.transform.childCount));
        for (int i = 0; i < Food.maxFoodInstances; i++)
        {
            Pick(Ingredients.Mealworm);
        }
        // After maxFoodInstances picks the spawner stops at the cap; a drag that uses one up lets
        // it spawn again within 6.1 s.
        Run("wait 10");
        Assert.False(game.Lies(Ingredients.Mealworm));
        Assert.Equal(Food.maxFoodInstances, Count(Ingredients.Mealworm));
        Run("drag Mealworm", "wait 6.1");
        Assert.True(game.Lies(Ingredients.Mealworm));
    }

    [Fact]
    public void PickingFoodAddsItToTheInventory()
    {
        Open();
        Pick(Ingredients.Strawberry);
        Assert.False(game.Lies(Ingredients.Strawberry));
        Assert.Equal(1, Count(Ingredients.Strawberry));
        Pick(Ingredients.Strawberry);
        Assert.Equal(2, Count(Ingredients.Strawberry));
        Assert.Equal(1, output.ToString().Split('\n').Count(l => l.Trim() == "Strawberry portrait: show"));
        Assert.Equal(2, output.ToString().Split('\n').Count(l => l.Trim() == "Strawberry counter: update"));
    }

    [Fact]
    public void DraggingAnItemIntoThePotUsesItUp()
    {
        Open();
        Pick(Ingredients.Raspberry);
        var item = game.items[(int)Ingredients.Raspberry].transform;
        var start = item.position;
        Run("drag Raspberry");
        Assert.Equal(new[] { Ingredients.Raspberry }, game.pot.consumed);
        Assert.Equal(0, Count(Ingredients.Raspberry));
        Assert.Equal(0, Food.foodInstances[(int)Ingredients.Raspberry]);
        Assert.Contains("Raspberry portrait: hide", output.ToString());
        Assert.Contains("Cook: stir", output.ToString());
        Run("wait 0.5");
        Assert.Equal(start, item.position);
    }

    [Fact]
    public void DragWithNothingInStockOrDuringTheReturnChangesNothing()
    {
        Open();
        Run("drag Fat_fly");
        Assert.Empty(game.pot.consumed);
        Assert.DoesNotContain("grow", output.ToString());
        Pick(Ingredients.Fat_fly);
        Pick(Ingredients.Fat_fly);
        // The second drag comes 0.4 s into the item's return and is ignored; 0.6 s later a drag
        // works again.
        Run("drag Fat_fly", "wait 0.4", "drag Fat_fly");
        Assert.Single(game.pot.consumed);
        Assert.Equal(1, Count(Ingredients.Fat_fly));
        Run("wait 0.6", "drag Fat_fly");
        Assert.Equal(2, game.pot.consumed.Count);
    }

    [Fact]
    public void ServingNeedsTheRequestedIngredientInThePot()
    {
        Open();
        Pick(Ingredients.Blueberry);
        Run("drag Blueberry", "serve 0", "wait 1");
        Assert.Equal(new[] { Ingredients.Blueberry }, game.pot.consumed);
        Assert.DoesNotContain("Cook: done", output.ToString());
        Assert.Equal(0, ShownRequest());
        Pick(Ingredients.Blue_Mushroom);
        Run("drag Blue_Mushroom", "serve 0");
        Assert.Empty(game.pot.consumed);
        Assert.Contains("Cook: done", output.ToString());
        Assert.Contains("Frog 0: good", output.ToString());
    }

    [Fact]
    public void MarkedStoryLineFlashesOnTheNextClick()
    {
        Story.i = 10;
        ToStory();
        Assert.Equal(Story.story[10].Substring(1), game.loop.bubbleText.text);
        Run("wait 1");
        Assert.Equal(1, game.bloom.threshold.value);
        Run("click bubble");
        // 150 frames is 2.5 s, enough for the dip to 0.3 and the climb back to 1.
        var thresholds = EachFrame(150, () => game.bloom.threshold.value);
        var rise = thresholds.IndexOf(thresholds.Min());
        Assert.InRange(thresholds[0], 0.3f, 0.999f);
        Assert.All(thresholds.Take(rise), v => Assert.True(v >= 0.3f));
        Assert.Equal(0.3f, thresholds[rise - 1]);
        // From the lowest point, each of the next 55 frame steps rises strictly.
        Assert.All(thresholds.Skip(rise).Take(55).Zip(thresholds.Skip(rise + 1)), p => Assert.True(p.First < p.Second));
        Assert.Equal(1, thresholds.Last());
        Assert.Contains("Thunder: plays in 1 s", output.ToString());
        Assert.False(SpeechBubble.scheduleLightning);
    }

    [Fact]
    public void ParallaxLayersFollowTheMouse()
    {
        Run("mouse 0 0", "wait 0.1");
        Assert.All(game.layers, l => Assert.Equal(0, l.transform.position.x));
        Run("parallax on", "wait 0.1");
        // With the mouse at screen (0, 0) each layer's y is -parallaxAmount; at (1920, 1080) its x
        // is +parallaxAmount; at the centre its x is 0.
        Assert.All(game.layers, l => Assert.Equal(-l.parallaxAmount, l.transform.position.y, 4));
        Run("mouse 1920 1080", "wait 0.1");
        Assert.All(game.layers, l => Assert.Equal(l.parallaxAmount, l.transform.position.x, 4));
        Run("mouse 960 540", "wait 0.1");
        Assert.All(game.layers, l => Assert.Equal(0, l.transform.position.x, 4));
    }

    [Fact]
    public void MusicFadesInAfterItsDelay()
    {
        Run("wait 1.9");
        // 1.9 s is before the 2 s delay, so the volume is 0 and nothing plays.
        Assert.Equal(0, game.music.volume);
        Assert.False(game.music.isPlaying);
        // 300 frames is 5 s of readings, ending after the 2 s delay plus the 4 s fade.
        var volumes = EachFrame(300, () => game.music.volume);
        Assert.True(game.music.isPlaying);
        Assert.All(volumes.Zip(volumes.Skip(1)), p => Assert.True(p.First <= p.Second));
        Assert.InRange(volumes[60], 0.01f, 0.1f);
        Assert.True(volumes.Max() <= 0.6f);
        Assert.Equal(0.6f, volumes.Last());
    }

    [Fact]
    public void AnimationsStartAtRandomPointsAndSpeeds()
    {
        Run("wait 0.1");
        // maxSpeedModifier is 0.4 in Example; the test expects speeds within 0.8 to 1.2 and not
        // all of them equal.
        Assert.All(game.randomized, a => Assert.InRange(a.speed, 0.8f, 1.2f));
        Assert.All(game.randomized, a => Assert.InRange(a.normalizedTime, 0f, 1f));
        Assert.True(game.randomized.Select(a => a.speed).Distinct().Count() > 1);
    }
}
