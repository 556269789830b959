/*
 * Fills the about board's version line with the translated word "Version" and the application
 * version when shown. Instance finds the component on first use and yields null if the scene has
 * none.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutBoardController : MonoBehaviour
{
    private static AboutBoardController instance;
    public static AboutBoardController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AboutBoardController)) as AboutBoardController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Text versionTxt;

    public void Show()
    {
        versionTxt.text = Translator.GetValidatedString("Version") + " " + Application.version;
    }

    public void Hide()
    {
    }
}
