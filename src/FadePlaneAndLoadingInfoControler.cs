/*
 * Covers the screen with a fade plane and a translated loading message while a level loads, and
 * removes both when loading is done. Start subscribes to LevelManager's load-start and load-done
 * events, so the handlers fire only after this component has started. Hide can also be called
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadePlaneAndLoadingInfoControler : MonoBehaviour
{
    private static FadePlaneAndLoadingInfoControler instance;
    public static FadePlaneAndLoadingInfoControler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(FadePlaneAndLoadingInfoControler)) as FadePlaneAndLoadingInfoControler;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public GuiImageAnim fadePlane;
    public GameObject loadingInfo;
    public Text loadingTxt;

    void Start()
    {
        LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
    }

    void HandleLevelLoadStarts(int levelID)
    {
        fadePlane.Show();
        loadingTxt.text = Translator.GetValidatedString("Loading");
        loadingInfo.SetActive(true);
    }

    void HandleLevelLoadIsDone(int levelID)
    {
        Hide();
    }

    public void Hide()
    {
        fadePlane.Hide();
        loadingInfo.SetActive(false);
    }
}
