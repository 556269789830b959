using System.Collections;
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
    public Transform creditsContent;
    public float creditsScrollSpeed = 40f;
    public float creditsScrollLength = 1200f;

    private Vector3 creditsStartPos;
    private bool creditsStartPosSet;

    public void Show()
    {
        versionTxt.text = Translator.GetValidatedString("Version") + " " + Application.version;

        if (!creditsStartPosSet)
        {
            creditsStartPosSet = true;
            creditsStartPos = creditsContent.localPosition;
        }
        StopCoroutine("ScrollCredits");
        StartCoroutine("ScrollCredits");
    }

    public void Hide()
    {
        StopCoroutine("ScrollCredits");
        if (creditsStartPosSet)
            creditsContent.localPosition = creditsStartPos;
    }

    IEnumerator ScrollCredits()
    {
        while (true)
        {
            creditsContent.localPosition = creditsStartPos;
            for (float offset = 0; offset < creditsScrollLength; offset += Time.unscaledDeltaTime * creditsScrollSpeed)
            {
                creditsContent.localPosition = creditsStartPos + new Vector3(0, offset, 0);
                yield return null;
            }
        }
    }
}
