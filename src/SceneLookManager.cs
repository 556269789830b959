/*
 * Holds the bricks of the loaded level scene and the background gradient colours. InitLevel
 * gathers every Brick under the scene's roots, inactive ones included, sorts them by arrayDepth
 * with teleport bricks first at equal depth, initialises each and reapplies the remembered
 * first-brick depth; ClearLevel empties the list. Colours set here are pushed to BgControler's
 * first two materials when both exist, and the inspector values captured in Awake serve as
 * fallbacks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLookManager : MonoBehaviour
{
    private static SceneLookManager instance;
    public static SceneLookManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SceneLookManager)) as SceneLookManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Color bgGradientTopColor = new Color(0.33f, 0.75f, 0.95f);
    public Color bgGradientBottomColor = new Color(0.95f, 0.65f, 0.8f);

    private Color defaultBgTopColor;
    private Color defaultBgBottomColor;

    private List<Brick> bricks = new List<Brick>();
    private Brick firstBrick;
    /// <summary>
    /// Not reset by ClearLevel, so a depth set before InitLevel or in an earlier level is applied
    /// when the next level loads.
    /// </summary>
    private int firstBrickDepth;

    void Awake()
    {
        defaultBgTopColor = bgGradientTopColor;
        defaultBgBottomColor = bgGradientBottomColor;
    }

    public void InitLevel(Scene levelScene)
    {
        List<Brick> found = new List<Brick>();
        foreach (GameObject root in levelScene.GetRootGameObjects())
        {
            found.AddRange(root.GetComponentsInChildren<Brick>(true));
        }
        bricks = found.OrderBy(x => x.arrayDepth).ThenBy(x => x.myBehaviourType == Brick.BehaviourType.teleport ? 0 : 1).ToList();
        foreach (Brick brick in bricks)
        {
            brick.Init();
        }
        SetFirstBrick(firstBrickDepth);
    }

    public void ClearLevel()
    {
        bricks.Clear();
        firstBrick = null;
    }

    public Brick GetFirstBrick()
    {
        return firstBrick;
    }

    public void SetFirstBrick(int depth)
    {
        firstBrickDepth = depth;
        // With no bricks the depth is only stored for the next InitLevel.
        if (bricks.Count == 0)
            return;

        if (firstBrick != null)
            firstBrick.firstBrick = false;

        // Picks the last brick whose depth is at most the given depth, relying on the sorted
        // order; if every brick is deeper, bricks[0] stays chosen. With depths 0, 2, 5 and depth
        // 3, the brick at depth 2 is chosen.
        firstBrick = bricks[0];
        foreach (Brick brick in bricks)
        {
            if (brick.arrayDepth > depth)
                break;
            firstBrick = brick;
        }
        firstBrick.firstBrick = true;
    }

    public Brick GetBrickWithDepth(int depth)
    {
        return bricks.Find(x => x.arrayDepth == depth);
    }

    public int GetBricksOfTypeCount(Brick.BehaviourType type)
    {
        return bricks.Count(x => x.myBehaviourType == type);
    }

    public int GetTurnsCount()
    {
        return bricks.Count(x => x.turnBrick != null);
    }

    public void SetBgColors(Color[] colors)
    {
        // A missing entry, or one with alpha at or below 0.01, falls back to the default captured
        // in Awake.
        Color top = colors != null && colors.Length > 0 && colors[0].a > 0.01f ? colors[0] : defaultBgTopColor;
        Color bottom = colors != null && colors.Length > 1 && colors[1].a > 0.01f ? colors[1] : defaultBgBottomColor;
        SetBgGradientColors(top, bottom);
    }

    public Color GetBgGradientTopColor()
    {
        return bgGradientTopColor;
    }

    public Color GetBgGradientBottomColor()
    {
        return bgGradientBottomColor;
    }

    public void SetBgGradientColors(Color top, Color bottom)
    {
        bgGradientTopColor = top;
        bgGradientBottomColor = bottom;

        BgControler bg = BgControler.CurrentInstance;
        if (bg != null && bg.bgMaterials != null && bg.bgMaterials.Length >= 2 && bg.bgMaterials[0] != null && bg.bgMaterials[1] != null)
        {
            bg.bgMaterials[0].color = top;
            bg.bgMaterials[1].color = bottom;
        }
    }
}
