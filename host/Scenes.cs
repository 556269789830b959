using UnityEngine;
using UnityEngine.SceneManagement;

// Registers the scenes with the engine stand-in and loads "Main", as Unity does at start.
public static class Scenes
{
    public static void Start()
    {
        PluginManager.Reset();
        SceneManager.RegisterScene(LevelManager.mainSceneName, MainScene.Build);
        foreach (Levels.Def level in Levels.All)
            SceneManager.RegisterScene(level.name, () => Levels.Build(level));
        SceneManager.LoadScene(LevelManager.mainSceneName);
        PluginManager.Init();
    }
}
