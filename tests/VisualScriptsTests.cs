/*
 * Tests the UI animation components and the scene visuals inside the engine: scaling, sliding rect
 * transforms, text colour, material conversion and movement set off by a step. The component tests
 * reset the engine themselves and build bare objects. SceneVisualsTests builds on GameTest to
 * reach the game's managers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class VisualScriptsTests
{
    [Fact]
    public void ScaleAnimHidesAndShowsOverFrames()
    {
        Engine.Reset();
        var go = new GameObject("scaled");
        go.transform.localScale = new Vector3(2, 2, 2);
        var anim = go.AddComponent<ScaleAnim>();
        anim.speed = 5;
        // One step before Hide lets the component run its first frame at the full scale of 2.
        Engine.Step();

        anim.Hide();
        Engine.Step();
        Assert.True(go.transform.localScale.x < 2 && go.transform.localScale.x > 0);
        Engine.Run(2);
        Assert.Equal(Vector3.zero, go.transform.localScale);
        // After two seconds the scale is zero and the component has switched itself off.
        Assert.False(anim.enabled);

        anim.Show();
        Engine.Run(2);
        // Show brings back the starting scale of 2, not a unit scale.
        Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
    }

    // A canvas child at (0, 100) with these components, built inactive so that their fields are set before Awake.
    static GameObject CanvasChild(params System.Type[] components)
    {
        var canvas = new GameObject("canvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        canvas.AddComponent<Canvas>();
        var go = new GameObject("child");
        go.SetActive(false);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        go.transform.SetParent(canvas.transform, false);
        go.transform.localPosition = new Vector3(0, 100, 0);
        foreach (var component in components) go.AddComponent(component);
        return go;
    }

    [Fact]
    public void RectAnimShownAtAwakeSlidesInAndHideImmediatelyPutsItWhereHideTakesIt()
    {
        Engine.Reset();
        var go = CanvasChild(typeof(GuiRectAnim));
        var anim = go.GetComponent<GuiRectAnim>();
        anim.showShowAnimAtAwake = true;
        anim.speed = 5;
        go.SetActive(true);
        // Activating runs Awake, which with showShowAnimAtAwake starts the slide away from its
        // place; three seconds bring it back to (0, 100).
        Assert.NotEqual(new Vector3(0, 100, 0), go.transform.localPosition);
        Engine.Run(3);
        Assert.Equal(new Vector3(0, 100, 0), go.transform.localPosition);

        anim.Hide();
        Engine.Run(3);
        Vector3 hidden = go.transform.localPosition;
        anim.ShowImmediately();
        // HideImmediately lands exactly where the animated Hide ended, even straight after
        // ShowImmediately.
        anim.HideImmediately();
        Assert.Equal(hidden, go.transform.localPosition);
    }

    [Fact]
    public void TextAnimTakesAColourBeforeItsObjectIsActive()
    {
        Engine.Reset();
        var go = CanvasChild(typeof(Text), typeof(GuiTextAnim));
        go.GetComponent<GuiTextAnim>().SetColor(Color.red);
        // The colour is set before the object has ever been active; red is taken with an alpha of
        // 0.
        Assert.Equal(new Color(1, 0, 0, 0), go.GetComponent<Text>().color);
    }
}

public class SceneVisualsTests : GameTest
{
    [Fact]
    public void ConvertingMaterialsPassesRenderersWithoutAMeshFilter()
    {
        var element = new GameObject("element").AddComponent<SceneElementFbx>();
        var glow = new GameObject("glow");
        glow.transform.SetParent(element.transform);
        // The glow has a SpriteRenderer but no MeshFilter; conversion has to pass over it and
        // still reach the block's MeshRenderer.
        glow.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        var block = new GameObject("block");
        block.transform.SetParent(element.transform);
        var renderer = block.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        block.AddComponent<MeshFilter>().sharedMesh = new Mesh();

        MaterialManager.Instance.ConvertMaterials();
        // Assert.Same needs the very shared material instance, not an equal copy.
        Assert.Same(MaterialManager.Instance.SharedMaterial, renderer.sharedMaterial);
    }

    [Fact]
    public void AnElementWithoutColourChangeTakesColourEventsAndMovesOnItsStep()
    {
        var go = new GameObject("element");
        go.AddComponent<Animation>();
        var element = go.AddComponent<SceneAnimationElement>();
        element.moveVector = Vector3.down;
        element.speed = 1;
        element.sctivateOnStepNo = 3;
        Engine.Run(1);

        // The element has no colour-change component, yet it has to take the colour event without
        // failing.
        GameColorManager.Instance.OnColorChanged?.Invoke();
        element.HandleOnStep(3);
        Engine.Run(1);
        // Step 3 matches sctivateOnStepNo, so the element moves down at speed 1 for one second and
        // ends below -0.5.
        Assert.True(go.transform.position.y < -0.5f);
    }
}
