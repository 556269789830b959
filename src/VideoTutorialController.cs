/*
 * Shows a paged tutorial for one level, with one page per clipsData entry that has that level ID,
 * and records which entries were seen as bits of one stored integer. Show collects the pages and
 * switches to the tutorial board. Pages rotate through the sub-panels, so an outgoing panel can
 * slide away while the next one slides in. Next and Back are ignored during a slide or when
 * another board is open. Going past the last page or back before the first calls Finish, which
 * marks every page shown and returns to level select.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoTutorialController : MonoBehaviour
{
    [Serializable]
    public class TutorialClipData
    {
        public LevelManager.LevelID levelID;
        public VideoClip clip;
        public Sprite staticImage;
        public string descriptionKey;
    }

    private static VideoTutorialController instance;
    public static VideoTutorialController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(VideoTutorialController)) as VideoTutorialController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public TutorialClipData[] clipsData;
    public VideoTutorialSubPanelBase[] subPanels;
    public bool staticImagesOnly;

    private int[] pages = new int[0];
    private int currentPage;
    private int activePanel;
    private bool sliding;

    public static bool UseStaticImages
    {
        get { return Instance != null && Instance.staticImagesOnly; }
    }

    public static bool AllClipsShown
    {
        get
        {
            // With no controller in the scene, every clip counts as shown.
            if (Instance == null)
                return true;
            for (int i = 0; i < Instance.clipsData.Length; i++)
            {
                if (!WasShown(i))
                    return false;
            }
            return true;
        }
    }

    static bool WasShown(int clipIndex)
    {
        // Entry i maps to bit i. For example, a stored value of 5 (bits 0 and 2) means entries 0
        // and 2 count as shown.
        return (GameDataManager.GetInt(GameDataManager.PrefsType.shownVideoClips, 0) & (1 << clipIndex)) != 0;
    }

    static void MarkShown(int clipIndex)
    {
        // The bit is ORed into the stored value, so marking an entry twice is harmless and other
        // entries' bits are kept.
        GameDataManager.SetInt(GameDataManager.PrefsType.shownVideoClips, GameDataManager.GetInt(GameDataManager.PrefsType.shownVideoClips, 0) | (1 << clipIndex));
    }

    public static bool IsVideoAvailable(LevelManager.LevelID levelID)
    {
        if (Instance == null)
            return false;
        for (int i = 0; i < Instance.clipsData.Length; i++)
        {
            if (Instance.clipsData[i].levelID == levelID && !WasShown(i))
                return true;
        }
        return false;
    }

    public void Show(LevelManager.LevelID levelID)
    {
        List<int> found = new List<int>();
        for (int i = 0; i < clipsData.Length; i++)
        {
            if (clipsData[i].levelID == levelID)
                found.Add(i);
        }
        pages = found.ToArray();
        // With no matching entry the call returns and the board is unchanged, though pages now
        // holds the empty array.
        if (pages.Length == 0)
            return;

        currentPage = 0;
        activePanel = 0;
        // All panels start hidden, so only the panel chosen for the first page becomes visible.
        for (int i = 0; i < subPanels.Length; i++)
            subPanels[i].gameObject.SetActive(false);

        BoardManager.Instance.SwitchBoard(BoardManager.Board.videoTutorial);
        ShowPage(subPanels[activePanel], true);
    }

    void ShowPage(VideoTutorialSubPanelBase panel, bool fromRight)
    {
        int clipIndex = pages[currentPage];
        panel.gameObject.SetActive(true);
        panel.Initialize();
        panel.SetData(clipsData[clipIndex], Translator.GetValidatedString(clipsData[clipIndex].descriptionKey));
        panel.ShowButton(false);
        // Next and Back stay blocked until the slide-in callback runs. Only then is the page
        // marked shown and its button revealed.
        sliding = true;

        Action onShown = () =>
        {
            sliding = false;
            MarkShown(clipIndex);
            panel.ShowButton(true);
        };
        if (fromRight)
            panel.SlideIn(onShown);
        else
            panel.SlideInLeft(onShown);
    }

    public void NextButton()
    {
        if (sliding || BoardManager.Instance.currentBoard != BoardManager.Board.videoTutorial)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        // Next on the last page closes the tutorial. With 3 pages, pressing Next at currentPage 2
        // finishes instead of advancing.
        if (currentPage >= pages.Length - 1)
        {
            Finish();
            return;
        }
        ChangePage(1);
    }

    public void BackButton()
    {
        if (sliding || BoardManager.Instance.currentBoard != BoardManager.Board.videoTutorial)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        if (currentPage == 0)
        {
            Finish();
            return;
        }
        ChangePage(-1);
    }

    void ChangePage(int direction)
    {
        VideoTutorialSubPanelBase oldPanel = subPanels[activePanel];
        // The next panel in rotation takes the new page in either direction, so two panels simply
        // alternate. Forward uses SlideOut and SlideIn; back uses SlideOutRight and SlideInLeft.
        activePanel = (activePanel + 1) % subPanels.Length;
        currentPage += direction;

        oldPanel.ShowButton(false);
        if (direction > 0)
            oldPanel.SlideOut();
        else
            oldPanel.SlideOutRight();
        ShowPage(subPanels[activePanel], direction > 0);
    }

    void Finish()
    {
        // Pages skipped by leaving early are marked too, so afterward IsVideoAvailable is false
        // for this level.
        for (int i = 0; i < pages.Length; i++)
            MarkShown(pages[i]);
        for (int i = 0; i < subPanels.Length; i++)
            subPanels[i].gameObject.SetActive(false);

        BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
    }
}
