/*
 * Forwards each GameTimer step to every registered SceneElementBase and drops them all when a
 * level unloads. Elements register through AddElement, which ignores duplicates, and destroyed
 * ones are pruned on the next step.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneElementsEventsController : MonoBehaviour
{
    private static SceneElementsEventsController instance;
    public static SceneElementsEventsController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SceneElementsEventsController)) as SceneElementsEventsController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    private readonly List<SceneElementBase> elements = new List<SceneElementBase>();

    void Start()
    {
        GameTimer.Instance.OnStep += HandleOnStep;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;
    }

    public void AddElement(SceneElementBase element)
    {
        if (!elements.Contains(element))
            elements.Add(element);
    }

    void HandleOnStep(int stepNo)
    {
        // Unity's overloaded == treats destroyed objects as null, so this removes elements
        // destroyed since they registered.
        elements.RemoveAll(x => x == null);
        // Iterating a copy lets handlers register new elements without breaking the loop.
        foreach (SceneElementBase element in elements.ToArray())
        {
            element.HandleOnStep(stepNo);
        }
    }

    void HandleLevelUnload()
    {
        elements.Clear();
    }
}
