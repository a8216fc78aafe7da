/*
 * Drives the game as a chain of states: after GameLoop's delay come two intro speech lines, then a
 * fixed first food request, then alternating story lines and random food requests. GameLoop.Update
 * calls Enter on the first state once and calls Update every frame after that; a state moves on by
 * calling ChangeState, which runs Exit on the old state before Enter on the new one. States
 * register as listeners on the speech bubble or a food bubble in Enter and remove themselves in
 * Exit. Notify only sets a flag and the switch happens in the next Update, so Exit never removes a
 * listener from a list that SpeechBubble or FoodBubble is still looping over.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base state with empty hooks, so a subclass may call base or skip it.
/// </summary>
public class State
{
    public virtual void Enter()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void Exit()
    {

    }
}

public class State01 : State, IBubbleListener
{
    bool done;

    /// <summary>
    /// Shows the speech bubble canvas and waits for a click on the bubble.
    /// </summary>
    public override void Enter()
    {
        var bubble = GameLoop.instance.bubbleCanvas.GetComponent<Animator>();
        bubble.SetTrigger("in");
        GameLoop.instance.speechBubble.listeners.Add(this);
        GameLoop.instance.bubbleText.text = "It's raining again.";
    }

    public override void Update()
    {
        if(done)
        {
            GameLoop.instance.ChangeState(new State02());
        }
    }

    public override void Exit()
    {
        GameLoop.instance.speechBubble.listeners.Remove(this);
    }

    public void Notify()
    {
        done = true;
    }
}

public class State02 : State, IBubbleListener
{
    bool done;

    public override void Enter()
    {
        base.Enter();
        GameLoop.instance.speechBubble.listeners.Add(this);
        GameLoop.instance.bubbleText.text = "Let's make some food.";
    }

    public override void Update()
    {
        base.Update();
        if (done)
        {
            GameLoop.instance.ChangeState(new State03());
        }
    }

    /// <summary>
    /// The bubble canvas is animated out here because the next state uses a food bubble instead.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        var bubble = GameLoop.instance.bubbleCanvas.GetComponent<Animator>();
        bubble.SetTrigger("out");
        GameLoop.instance.speechBubble.listeners.Remove(this);
    }

    public void Notify()
    {
        done = true;
    }
}

public class State03 : State, IBubbleListener
{
    bool done;
    /// <summary>
    /// t starts just below zero so that the "out" trigger fires only on the first frame after done;
    /// after that, t counts up to swapTime before the switch.
    /// </summary>
    float swapTime = 0.5f;
    float t = -0.01f;
    Animator a;

    public override void Enter()
    {
        base.Enter();
        GameLoop.instance.foodBubbles[0].gameObject.SetActive(true);
        GameLoop.instance.foodBubbles[0].listeners.Add(this);
        // Index 1 is Blue_Mushroom, so the first request is always that ingredient.
        GameLoop.instance.foodBubbles[0].Appear(1);
        a = GameLoop.instance.foodBubbles[0].GetComponent<Animator>();
        a.SetTrigger("in");
        // A static flag, so this starts every Spawner at once.
        Spawner.spawning = true;
    }

    public override void Update()
    {
        base.Update();
        if(done)
        {
            if (t < 0)
            {
                a.SetTrigger("out");
            }

            t += Time.deltaTime;

            if (t < swapTime)
            {
                return;
            }

            GameLoop.instance.ChangeState(new StateStoryBubble());
        }
    }

    public override void Exit()
    {
        base.Exit();
        GameLoop.instance.foodBubbles[0].listeners.Remove(this);
        GameLoop.instance.foodBubbles[0].gameObject.SetActive(false);
        a.ResetTrigger("in");
        a.ResetTrigger("out");
    }

    public void Notify()
    {
        var success = Pot.instance.Spend();
        GameLoop.instance.cook.SetTrigger("done");

        if(success)
        {
            GameLoop.instance.frogs[0].SetTrigger("good");
        }
        else
        {
            GameLoop.instance.frogs[0].SetTrigger("bad");
        }

        // Pot.Spend as shown returns true, so done follows its result; if it returned false, the
        // bubble would stay and could be clicked again.
        done = success;
    }
}

public class StateStoryBubble : State, IBubbleListener
{
    float swapTime = 0.5f;
    float t;

    bool done;
    Animator a;

    public override void Enter()
    {
        base.Enter();
        a = GameLoop.instance.bubbleCanvas.GetComponent<Animator>();
        a.SetTrigger("in");
        GameLoop.instance.speechBubble.listeners.Add(this);
        // Each Enter uses up one story line, so every return to this state moves the story
        // forward.
        GameLoop.instance.bubbleText.text = Story.Next();

        t = -0.01f;
    }

    public override void Update()
    {
        base.Update();
        if (done)
        {
            if (t < 0)
            {
                a.SetTrigger("out");
            }

            t += Time.deltaTime;

            if (t < swapTime)
            {
                return;
            }

            GameLoop.instance.ChangeState(new StateFoodBubble());
        }
    }

    public override void Exit()
    {
        base.Exit();
        GameLoop.instance.speechBubble.listeners.Remove(this);
        a.ResetTrigger("in");
        a.ResetTrigger("out");
    }

    public void Notify()
    {
        done = true;
    }
}

public class StateFoodBubble : State, IBubbleListener
{
    float swapTime = 0.5f;
    float t;
    int r;

    bool done;
    Animator a;

    public override void Enter()
    {
        base.Enter();
        t = -0.01f;
        // r picks both the bubble and the frog that reacts, so frogs needs at least as many
        // entries as foodBubbles.
        r = UnityEngine.Random.Range(0, GameLoop.instance.foodBubbles.Length);
        var bubble = GameLoop.instance.foodBubbles[r];
        a = bubble.gameObject.GetComponent<Animator>();
        bubble.listeners.Add(this);
        bubble.gameObject.SetActive(true);
        // Random.Range with ints excludes the upper bound, giving 0–7, one value per Ingredients
        // member; options must therefore hold eight sprites.
        bubble.Appear(Random.Range(0, 8));
        a.SetTrigger("in");
    }

    public override void Update()
    {
        base.Update();

        if (done)
        {
            if (t < 0)
            {
                // This is the same Animator as a, looked up again by index.
                GameLoop.instance.foodBubbles[r].gameObject.GetComponent<Animator>().SetTrigger("out");
            }

            t += Time.deltaTime;

            if (t < swapTime)
            {
                return;
            }

            // Once the story is used up, food requests repeat without end.
            if(Story.HasNext())
            {
                GameLoop.instance.ChangeState(new StateStoryBubble());
            }
            else
            {
                GameLoop.instance.ChangeState(new StateFoodBubble());
            }
        }
    }

    public override void Exit()
    {
        base.Exit();
        GameLoop.instance.foodBubbles[r].gameObject.SetActive(false);
        GameLoop.instance.foodBubbles[r].listeners.Remove(this);
        a.ResetTrigger("in");
        a.ResetTrigger("out");
    }

    public void Notify()
    {
        var success = Pot.instance.Spend();
        GameLoop.instance.cook.SetTrigger("done");

        if (success)
        {
            GameLoop.instance.frogs[r].SetTrigger("good");
        }
        else
        {
            GameLoop.instance.frogs[r].SetTrigger("bad");
        }

        done = success;
    }
}

public class GameLoop : MonoBehaviour
{
    public static GameLoop instance;
    public SpeechBubble speechBubble;
    public Canvas bubbleCanvas;
    public TMPro.TMP_Text bubbleText;
    public FoodBubble[] foodBubbles;
    public Animator[] frogs;
    public Animator cook;

    public float delay = 15f;
    private float t;
    State state;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        t += Time.deltaTime;
        // Nothing happens until delay seconds have passed (15 by default). Then the first frame
        // creates State01, and later frames update it.
        if (t > delay)
        {
            if (state == null)
            {
                // The speech bubble object is activated here, before State01 registers on it.
                speechBubble.gameObject.SetActive(true);
                state = new State01();
                state.Enter();
            }
            else
            {
                state.Update();
            }
        }
    }

    /// <summary>
    /// Needs a current state. Every state calls this as the last step of its own Update.
    /// </summary>
    public void ChangeState(State newState)
    {
        state.Exit();
        state = newState;
        state.Enter();
    }
}
