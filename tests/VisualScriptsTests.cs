using UnityEngine;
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
        Engine.Step();

        anim.Hide();
        Engine.Step();
        Assert.True(go.transform.localScale.x < 2 && go.transform.localScale.x > 0);
        Engine.Run(2);
        Assert.Equal(Vector3.zero, go.transform.localScale);
        Assert.False(anim.enabled);

        anim.Show();
        Engine.Run(2);
        Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
    }
}
