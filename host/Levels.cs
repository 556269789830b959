/*
 * Builds a level's bricks in code from a string of step digits and a table of special steps,
 * linking each brick to the one before it. Build walks the input once. It places each brick five
 * units past the last along the current direction and flips between the forward and right axes on
 * each turn. NewBrick creates the object and wires prevBrick, nextBrick and the turn link. Taps
 * counts, from the same input, the taps the level expects.
 */
using System.Collections.Generic;
using UnityEngine;

// The level scenes, built in code from each level's input file (Resources/Levels/<name>.txt): one Brick per step,
// a turn where the file has a 1, the last brick the finish. Specials name the steps that are a jump, a teleport or a stop-and-wait.
public static class Levels
{
    public class Def
    {
        public string name;
        public float bpm;
        public Color color0, color1;
        public Dictionary<int, char> specials = new Dictionary<int, char>(); // 'J' jump brick (the step before takes the tap), 'T' teleport, 'S' stop-and-wait
        /// <summary>
        /// These are input characters swallowed by a stop-and-wait brick; those steps get no brick
        /// of their own.
        /// </summary>
        public int waitSteps = 2;
    }

    public static readonly Def[] All =
    {
        new Def { name = "Prelude", bpm = 120, color0 = new Color(0.2f, 0.4f, 0.9f), color1 = new Color(0.5f, 0.8f, 1f) },
        new Def { name = "Castle", bpm = 120, color0 = new Color(0.5f, 0.3f, 0.2f), color1 = new Color(0.9f, 0.7f, 0.4f),
                  specials = new Dictionary<int, char> { { 11, 'J' }, { 17, 'T' }, { 20, 'S' } } },
        new Def { name = "Desert", bpm = 140, color0 = new Color(0.9f, 0.6f, 0.2f), color1 = new Color(1f, 0.9f, 0.5f) },
    };

    public static string Input(Def def)
    {
        return Resources.Load<TextAsset>("Levels/" + def.name).text.Trim();
    }

    public static int Taps(Def def)
    {
        // Each '1' is one tap, less one per 'S' special. For example, "0110" with one 'S' gives 1.
        int taps = 0;
        foreach (char c in Input(def)) if (c == '1') taps++;
        foreach (char c in def.specials.Values) if (c == 'S') taps--;
        return taps;
    }

    public static void Build(Def def)
    {
        string input = Input(def);
        Vector3 pos = Vector3.zero, dir = Vector3.forward;
        bool alongX = false;
        Brick prev = null;
        for (int i = 0; i < input.Length; i++)
        {
            char special;
            def.specials.TryGetValue(i, out special);
            Brick brick = NewBrick(def.name + "_" + i, i, pos, dir, prev);
            bool tap = input[i] == '1';
            // A jump needs no tap of its own; the brick before it waits for input instead.
            if (special == 'J')
            {
                brick.myBehaviourType = Brick.BehaviourType.jump;
                prev.waitForInput = true;
            }
            else if (special == 'T')
            {
                brick.myBehaviourType = Brick.BehaviourType.teleport;
                brick.waitForInput = tap;
                // The exit brick sits 10 units to the side of the travel axis and shares step
                // index i. Clearing tap means the path does not turn at the exit.
                pos += (alongX ? Vector3.forward : Vector3.right) * 10;
                Brick exit = NewBrick(def.name + "_" + i + "_exit", i, pos, dir, brick);
                brick.teleportNextBrick = exit;
                brick.nextBrick = exit;
                brick = exit;
                tap = false;
            }
            else if (special == 'S')
            {
                brick.myBehaviourType = Brick.BehaviourType.stopAndWait;
                brick.waitForSteps = def.waitSteps;
                // Skipping waitSteps characters (default 2) means those steps build no bricks, and
                // any '1' among them is not a turn.
                i += def.waitSteps;
                tap = false;
            }
            // A '1' turns the path unless the next step is a jump; then the tap belongs to the
            // jump and the direction stays.
            if (tap && !(def.specials.TryGetValue(i + 1, out char next) && next == 'J'))
            {
                alongX = !alongX;
                dir = alongX ? Vector3.right : Vector3.forward;
                // A brick pointing at itself is the mark NewBrick looks for on the following
                // brick.
                brick.turnBrick = brick; // replaced by the next brick below
            }
            if (i == input.Length - 1) brick.gameOverBrick = true;
            // The step is added after any turn. After a turn from forward travel, the next brick
            // lands 5 units along +x.
            pos += dir * 5;
            prev = brick;
        }
    }

    static Brick NewBrick(string name, int depth, Vector3 pos, Vector3 dir, Brick prev)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        go.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        var brick = go.AddComponent<Brick>();
        brick.arrayDepth = depth;
        brick.trans = go.transform;
        if (prev != null)
        {
            brick.prevBrick = prev;
            // Only the first brick built after prev becomes its nextBrick, so the link Build set
            // on a teleport brick is kept.
            if (prev.nextBrick == null) prev.nextBrick = brick;
            // This completes the self-pointing turn mark left by Build.
            if (prev.turnBrick == prev) prev.turnBrick = brick;
        }
        return brick;
    }
}
