/*
 * Holds the story as an ordered array of lines and hands them out one at a time through a static
 * cursor. StateStoryBubble calls Next on entering, and StateFoodBubble calls HasNext to decide
 * whether another story line follows a request. A line that begins with "#" has the mark stripped
 * and queues a lightning flash. The flash fires on the next click on the speech bubble, which is
 * the click that dismisses that same line.
 */
using UnityEngine;

public class Story : MonoBehaviour
{
    /// <summary>
    /// The order here is the order the lines are shown in the game. There are 35 lines, three of
    /// them marked with "#"; moving or adding a mark changes which lines bring lightning.
    /// </summary>
    public static string[] story =
    {
        "Once upon a time, in a little pond in the mountains, there was a little frog village. The pond was crystal clear, with water plants that formed cozy shelters around the pond bed.",
        "The surface had plenty of lilypads to sit on, and the air was always buzzing with little flies to catch and eat.",
        "The pond seemed like everything a frog could want to live a happy life, and there was enough food and space for everybody.",
        "For a time, the frogs lived in harmony. However, there was one frog who was not satisfied. Even when he had enough food, he always wanted more.",
        "He lived in the south bank of the pond, a lovely place overhung by leaves from the trees.",
        "But he was always jelaous of his neighbor, as the roots of his neighbor's home had bigger hiding spots. Because of this, he picked fights with his neighbor at any chance he got, no matter how petty.",
        "Soon, the neihgbor, always tense that the angry frog is going to start bickering over something, decided to move out of his place.",
        "And as he did not want to run into his unpleasant neighbor ever again, he decided to move out of the pond altogether.",
        "For a while, his place remained empty.",
        "Nobody else wanted to move in, since they knew about the angry, jelaous frog living next door. Eventually, the angry frog claimed the neighbor's old home for himself.",
        "#The frog realized, that if he acted unpleasant and demanding, he could always get what he wanted in the end.",
        "It did not take long before the frog grew dissatisfied with his new living space, and wanted more again. He started to bicker with other neighbors.",
        "Some of them did not want to confront him, and tried to give him what he wanted. \"Sure you can have that part of my garden, I'm not using it anyways,\" some of them said.",
        "Others did not want to give up so easily, but the angry frog, encouraged by his previous successes, fought them for what he wanted and won.",
        "Some of the frogs in the pond wanted to get on the angry frogs good side, however small that might be. They offered him flies they'd caught and fruit to leave them alone.",
        "#He accepted, and soon he did not have to forage for his own food anymore. After that, he started growing bigger and bigger and demanding more and more food.",
        "With a new dictator around, the pond was no longer an idyllic place. Most of the food the frogs managed to get had to go to the angry frog to appease him.",
        "Still, he found enough excuses to expand his territory and take away more space from the other frogs.",
        "Some of the frogs, mostly young ones, decided it would be better to move away, in hopes of finding different ponds, where they could live in peace.",
        "Others did not want to leave, since this pond had always been their home, and they remembered how beautiful it had been.",
        "There was one young frog who really liked the stories their father told. Stories about the idyllic place that their home used to be.",
        "They dreamed of living in a pond like that one day.",
        "Maybe if they moved, they could, but they did not want to leave their family behind. They started talking to other young frogs that were unhappy with how things were.",
        "#They dreamed of overthrowing the angry frog and taking the pond back.",
        "\"Pity we can't do that.\" said their friends",
        "\"And why not,\" said the young frog, \"There's more of us than there's of him. If we work together, we can take the pond back!\" they said, full of youthful determination.",
        "So the young frogs went and talked to their friends and parents and their parents' friends, and soon, all of the frogs in the pond were on their way to the angry frog's home.",
        "A crowd formed outside of the angry frog's castle that he had them build out of mud over the years. It did not take long until the big frog noticed something was going on and emerged, all puffed up.",
        "\"What's going on here?\", he croaked in the most intimidating way. However, his intimidation did not work on the frogs anymore.",
        "The big frog suddenly realized he is not welcome in the pond anymore. The angry crowd was drawing nearer.",
        "He had no choice, either he would have to face whatever punishment the frogs decided was fit, or he would have to run away. He ran away.",
        "\"And don't come back!\", they crowd shouted.",
        "The frogs took their pond back, and slowly, life returned back to it. Water plants overgrew the mud castle, and flies buzzed above the surface again.",
        "The young frog and their friends had all the time they wanted to explore the pond and enjoy the water. Finally, life was good.",
        "Wouldn't it be nice if it really worked that way?",
    };
    /// <summary>
    /// Index of the next line to hand out. Only Next changes it, by one per call.
    /// </summary>
    public static int i = 0;

    public static bool HasNext()
    {
        // True while at least one line remains; with 35 lines, it turns false once i reaches 35.
        return i < story.Length;
    }

    public static string Next()
    {
        // Next does no bounds check of its own. StateFoodBubble checks HasNext before returning
        // here, and the first StateStoryBubble runs with i at 0.
        var s = story[i++];
        if (s.StartsWith("#"))
        {
            // The flash itself fires on the next SpeechBubble click, not here.
            SpeechBubble.scheduleLightning = true;
            return s.Substring(1);
        }

        return s;
    }
}
