/*
 * Drives one card in a level-selection list. It stretches to the canvas width and fills in the
 * name, preview sprite, gradients and the locked or unlocked panel from the level's data. It also
 * plays show or hide animations for whichever panel is active. Initialize must run first, because
 * it stores the index and ID that the other methods pass to LevelManager and GameDataManager. Show
 * and Hide share the visible flag, so repeated calls do nothing. Each schedules ShowCallback or
 * HideCallback half a second later after cancelling any pending one, and input stays blocked until
 * ShowCallback runs. The Update methods refresh crowns, progress and combo for the dark-mode
 * switch's current state.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuLevelObject : MonoBehaviour
{
    /// <summary>
    /// Index into LevelManager.levelsInfoList, compared with the board's current index to decide
    /// whether the 3D render is shown.
    /// </summary>
    private int levelIndex;
    /// <summary>
    /// Level ID passed to every GameDataManager query and to the start request.
    /// </summary>
    private int levelID;

    private LevelInfoData levelInfoData;

    [SerializeField]
    private Text levelName;
    /// <summary>
    /// Base positions captured in Initialize; UpdateForSize always offsets from these, so repeated
    /// calls don't drift.
    /// </summary>
    private Vector2 namePosition;
    private Vector2 lockPosition;

    /// <summary>
    /// Makes Show, ShowInstant, Hide and HideInstant no-ops when already in the requested state.
    /// </summary>
    private bool visible = false;

    [SerializeField]
    private GameObject levelRenderImage;
    [SerializeField]
    private GameObject levelStaticImage;

    [SerializeField]
    private GameObject lockedLevelOpen;
    [SerializeField]
    private Image dimmerOpen;
    [SerializeField]
    private Image lockClosed;
    [SerializeField]
    private Image gradientTop;
    [SerializeField]
    private Image gradientBottom;
    [SerializeField]
    public Image topShadow;
    [SerializeField]
    public Image bottomShadow;

    [SerializeField]
    private GameObject unlockedLevelOpen;
    [SerializeField]
    private Text textProgress;

    [SerializeField]
    private GameObject objectCombo;
    [SerializeField]
    private Text textCombo;
    /// <summary>
    /// Original combo text color, captured in Initialize and restored when a non-perfect combo
    /// follows a perfect one.
    /// </summary>
    private Color textComboColor;

    [SerializeField]
    private GameObject temporaryUnlockObject;

    [SerializeField]
    public DarkModeSwitch darkModeSwitch;

    [SerializeField]
    private GameObject startButton;

    [SerializeField]
    private GameObject unlockedLevelTemporaryButton;

    [SerializeField]
    private MenuCrownHolder[] crownHolders;

    [SerializeField]
    private GuiRectAnim[] animsRectForOpenShow;
    [SerializeField]
    private GuiTextAnim[] animsTextForOpenShow;
    [SerializeField]
    private GuiImageAnim[] animsImageForOpenShow;

    [SerializeField]
    private GuiRectAnim[] animsRectForCloseShow;
    [SerializeField]
    private GuiTextAnim[] animsTextForCloseShow;

    private RectTransform rectTransformScreen;
    /// <summary>
    /// Starts true; OnButtonStartPressed ignores presses until ShowCallback clears it, and both
    /// hide methods set it again.
    /// </summary>
    private bool blockInput = true;

    /// <summary>
    /// Re-stretches the card to the canvas width on every enable, looking up the screen rect only
    /// if Initialize hasn't set it. The dark-mode switch's show position is at half the canvas
    /// width to the left: for a 1080-wide canvas it is (-540, 460).
    /// </summary>
    void OnEnable()
    {
        RectTransform rectTransform = base.GetComponent<RectTransform>();

        if (rectTransformScreen == null)
        {
            CanvasScaler canvasScaler = base.GetComponentInParent<CanvasScaler>();
            rectTransformScreen = canvasScaler.GetComponent<RectTransform>();
        }

        rectTransform.sizeDelta = new Vector2(rectTransformScreen.sizeDelta.x, rectTransform.sizeDelta.y);

        darkModeSwitch.GetComponent<GuiRectAnim>().SetShowPosition(new Vector2(-rectTransformScreen.sizeDelta.x / 2f, 460f));
    }

    /// <summary>
    /// Requires a CanvasScaler in a parent and an entry in LevelManager.levelsInfoList at index.
    /// </summary>
    public void Initialize(int index)
    {
        CanvasScaler canvasScaler = base.GetComponentInParent<CanvasScaler>();
        rectTransformScreen = canvasScaler.GetComponent<RectTransform>();
        RectTransform rectTransform = base.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransformScreen.sizeDelta.x, rectTransform.sizeDelta.y);

        levelIndex = index;
        levelInfoData = LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef;

        levelID = (int)levelInfoData.levelInfo.levelID;

        levelName.text = levelInfoData.name;
        namePosition = levelName.rectTransform.anchoredPosition;
        lockPosition = lockClosed.rectTransform.anchoredPosition;
        textComboColor = textCombo.color;

        gradientTop.GetComponent<GuiImageAnim>().SetColor(levelInfoData.levelColorInfo.gradientLevelList0);
        // A gradient color with alpha 0.01 or less disables that object rather than drawing a
        // near-invisible image.
        if (levelInfoData.levelColorInfo.gradientLevelList0.a <= 0.01f)
        {
            gradientTop.gameObject.SetActive(false);
        }

        gradientBottom.GetComponent<GuiImageAnim>().SetColor(levelInfoData.levelColorInfo.gradientLevelList1);
        if (levelInfoData.levelColorInfo.gradientLevelList1.a <= 0.01f)
        {
            gradientBottom.gameObject.SetActive(false);
        }

        // Only one of the two panels is active at a time, and the show and hide methods read that
        // to pick which animations to play.
        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            unlockedLevelOpen.SetActive(true);
            lockedLevelOpen.SetActive(false);
        }
        else
        {
            unlockedLevelOpen.SetActive(false);
            lockedLevelOpen.SetActive(true);
        }

        levelStaticImage.GetComponent<Image>().sprite = levelInfoData.spritePreview;

        darkModeSwitch.Initialize(this);

        // The dimmer starts as half-opaque black, which UpdateForSize fades out.
        dimmerOpen.color = new Color(0, 0, 0, 0.5f);
    }

    public void Refresh()
    {
        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            unlockedLevelOpen.SetActive(true);
            lockedLevelOpen.SetActive(false);
        }
        else
        {
            unlockedLevelOpen.SetActive(false);
            lockedLevelOpen.SetActive(true);
        }
    }

    /// <summary>
    /// Example: value 0.4 gives dimmer alpha 0.5 - 0.2 = 0.3 and name alpha 0.7 + 0.12 = 0.82;
    /// value 1 gives alpha 0 and 1.
    /// </summary>
    public void UpdateForSize(float value)
    {
        if (unlockedLevelOpen)
        {
            Color c = dimmerOpen.color;
            c.a = 0.5f - (value * 0.5f);
            dimmerOpen.color = c;
        }

        // Lock position in the space of the card's grandparent transform, where the 700 and 0
        // thresholds below are measured.
        Vector3 screenSpacePos = gameObject.transform.parent.parent.InverseTransformPoint(lockClosed.transform.position);

        if (lockedLevelOpen)
        {
            if (screenSpacePos.y > 700)
            {
                // Above y 700 the lock fades over the next 100 units: at y 750 the percentage is
                // 0.5 and the alpha is 1 - 0.3 = 0.7, and from y 800 up it stays at 0.4.
                float percentage = Mathf.Clamp01((screenSpacePos.y - 700) / 100.0f);

                Color cLock = lockClosed.color;
                cLock.a = 1f - (0.6f * percentage);
                lockClosed.color = cLock;
            }
            else
            {
                Color cName = levelName.color;
                cName.a = 0.7f + (value * 0.3f);
                lockClosed.color = cName;

                RectTransform rectTransform = base.GetComponent<RectTransform>();
                Vector2 posLock = lockPosition;
                // Moves the lock from its stored x toward half the card width as value rises.
                // Example: with lockPosition.x 100 and width 1080, value 0.5 gives 100 + (540 -
                // 100) * 0.5 = 320.
                posLock.x = lockPosition.x + (rectTransform.sizeDelta.x / 2f - lockPosition.x) * value;
                lockClosed.rectTransform.anchoredPosition = posLock;

                Color cLockBlur = lockedLevelOpen.GetComponent<Image>().color;
                // Blur alpha goes from 0.65 at value 0 to 0 at value 1.
                cLockBlur.a = 0.65f - (value * 0.65f);
                lockedLevelOpen.GetComponent<Image>().color = cLockBlur;
            }
        }

        Color c1 = levelName.color;
        c1.a = 0.7f + (value * 0.3f);
        levelName.color = c1;

        // The name sits up to 143 units below its stored position when the lock is above the
        // origin, and up to 98 otherwise. At value 1 it rests exactly at namePosition.
        if (screenSpacePos.y > 0)
        {
            Vector2 pos = namePosition;
            pos.y -= (1 - value) * 143f;
            levelName.rectTransform.anchoredPosition = pos;
        }
        else
        {
            Vector2 pos = namePosition;
            pos.y -= (1 - value) * 98f;
            levelName.rectTransform.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// The preview ball and shadow belong to LevelSelectBoardController and are shared by all
    /// cards. Their play sprite appears only for unlocked levels.
    /// </summary>
    public void ShowRenderImage()
    {
        levelStaticImage.SetActive(false);
        levelRenderImage.SetActive(true);
        LevelSelectBoardController.Instance.previewBallAnim.Show();
        LevelSelectBoardController.Instance.previewShadowAnim.Show();

        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            LevelSelectBoardController.Instance.previewBallAnim.GetComponent<PlayerPreviewObject>().PlaySprite.gameObject.SetActive(true);
        }
        else
        {
            LevelSelectBoardController.Instance.previewBallAnim.GetComponent<PlayerPreviewObject>().PlaySprite.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        if (visible)
        {
            return;
        }
        visible = true;

        // Only the card at the board's current index shows the 3D render, and only when its level
        // has a preview3dObject.
        if (LevelSelectBoardController.Instance.currentLevelIndexOnList == levelIndex)
        {
            if (LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.preview3dObject != null)
            {
                ShowRenderImage();
            }
        }

        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].Show();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].Show();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].Show();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            // The temporary-unlock button's visibility is decided again on every show, using the
            // board's current answer.
            if (LevelSelectBoardController.Instance.CanShowUnlockForVideoButton())
            {
                unlockedLevelTemporaryButton.SetActive(true);
            }
            else
            {
                unlockedLevelTemporaryButton.SetActive(false);
            }

            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].Show();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].Show();
            }
        }

        // Invoke finds callbacks by name, so renaming ShowCallback or HideCallback requires
        // changing these strings. Cancelling both first means a quick Hide then Show leaves only
        // ShowCallback queued, so a late HideCallback can't swap the render image back out.
        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        Invoke("ShowCallback", 0.5f);
    }

    private void ShowCallback()
    {
        blockInput = false;
    }

    /// <summary>
    /// Same steps as Show, but animations jump to their end state and input is unblocked at once
    /// instead of after 0.5 s.
    /// </summary>
    public void ShowInstant()
    {
        if (visible)
        {
            return;
        }
        visible = true;

        if (LevelSelectBoardController.Instance.currentLevelIndexOnList == levelIndex)
        {
            if (LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.preview3dObject != null)
            {
                ShowRenderImage();
            }
        }

        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].ShowImmediately();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].ShowImmediately();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].ShowWithoutAnim();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            if (LevelSelectBoardController.Instance.CanShowUnlockForVideoButton())
            {
                unlockedLevelTemporaryButton.SetActive(true);
            }
            else
            {
                unlockedLevelTemporaryButton.SetActive(false);
            }

            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].ShowImmediately();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].ShowImmediately();
            }
        }

        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        ShowCallback();
    }

    /// <summary>
    /// Input is blocked immediately, while the render image stays until HideCallback runs 0.5 s
    /// later, after the hide animation.
    /// </summary>
    public void Hide()
    {
        if (!visible)
        {
            return;
        }
        visible = false;
        blockInput = true;

        LevelSelectBoardController.Instance.previewBallAnim.Hide();
        LevelSelectBoardController.Instance.previewShadowAnim.Hide();

        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].Hide();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].Hide();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].Hide();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].Hide();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].Hide();
            }
        }

        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        Invoke("HideCallback", 0.5f);
    }

    private void HideCallback()
    {
        levelStaticImage.SetActive(true);
        levelRenderImage.SetActive(false);
    }

    /// <summary>
    /// Swaps the images without touching visible, blockInput or the animations.
    /// </summary>
    public void ForceHideRenderTexture()
    {
        levelStaticImage.SetActive(true);
        levelRenderImage.SetActive(false);
    }

    /// <summary>
    /// Same as Hide, but animations end immediately and the static image is restored at once.
    /// </summary>
    public void HideInstant()
    {
        if (!visible)
        {
            return;
        }
        visible = false;
        blockInput = true;

        levelStaticImage.SetActive(true);
        levelRenderImage.SetActive(false);
        LevelSelectBoardController.Instance.previewBallAnim.Hide();
        LevelSelectBoardController.Instance.previewShadowAnim.Hide();

        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].HideImmediately();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].HideImmediately();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].HideImmediately();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].HideImmediately();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].HideImmediately();
            }
        }

        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        HideCallback();
    }

    public void UpdateLevelObject()
    {
        UpdateCrowns();
        UpdateTxts();
    }

    /// <summary>
    /// Crowns appear only when progress for the current mode reaches 100; otherwise all holders are
    /// disabled. Example: with 3 holders and 2 crowns, holders 0 and 1 are enabled and holder 2 is
    /// disabled.
    /// </summary>
    public void UpdateCrowns()
    {
        bool isDarkMode = darkModeSwitch.state == DarkModeSwitch.State.dark;
        int crowns = GameDataManager.Instance.GetLevelCrowns(levelID, isDarkMode);
        bool hideCrowns = false;

        if (GameDataManager.Instance.GetLevelProgress(levelID, isDarkMode) >= 100)
        {
        }
        else
        {
            hideCrowns = true;
        }

        for (int i = 0; i < crownHolders.Length; i++)
        {
            if (hideCrowns)
            {
                crownHolders[i].SetEnabled(false);
                continue;
            }

            if (i < crowns)
            {
                crownHolders[i].SetEnabled(true);
            }
            else
            {
                crownHolders[i].SetEnabled(false);
            }
        }
    }

    /// <summary>
    /// Progress, combo and the dark-mode unlock all depend on the switch's current state, so this
    /// runs again after the mode changes.
    /// </summary>
    public void UpdateTxts()
    {
        int progress = GameDataManager.Instance.GetLevelProgress(levelID, darkModeSwitch.state == DarkModeSwitch.State.dark);
        textProgress.text = progress + "%";

        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            if (GameDataManager.Instance.IsLevelUnlockedTemporary(levelID))
            {
                temporaryUnlockObject.SetActive(true);
            }
            else
            {
                // A permanently unlocked level with 100 percent progress in the current mode and
                // at least 3 normal-mode crowns unlocks the dark-mode switch.
                if (progress == 100 && GameDataManager.Instance.GetLevelCrowns(levelID, false) >= 3)
                {
                    darkModeSwitch.Unlock();

                    // A stored flag keyed by level ID makes this LevelUnlock call run only the
                    // first time the condition is met.
                    if (GameDataManager.PlayerPrefsGetInt("InfocFirstUnlockID" + levelID + "extreme", 0, true, true) == 0)
                    {
                        BELNERENInfocCalls.LevelUnlock(levelID, LevelManager.Instance.GetLevelName(levelID), "extreme", MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.LevelUnlockAction.unlock_by_finish_level, BELNERENInfocCalls.LevelUnlockScene.next_classical_mode);
                        GameDataManager.PlayerPrefsSetInt("InfocFirstUnlockID" + levelID + "extreme", 1, true);
                    }
                }
            }
        }

        // A combo of 0 or less hides the combo object. A perfect combo uses the highlight color;
        // otherwise the color captured in Initialize is restored.
        int combo = GameDataManager.Instance.GetLevelMaxCombo(levelID, darkModeSwitch.state == DarkModeSwitch.State.dark);
        if (combo > 0)
        {
            objectCombo.SetActive(true);
            bool perfect = GameDataManager.Instance.IsLevelPerfectCombo(levelID, darkModeSwitch.state == DarkModeSwitch.State.dark);
            if (perfect)
            {
                textCombo.GetComponent<TextTranslator>().SetKey("perfectCombo", " x " + combo);
                textCombo.color = GameColorManager.Instance.highlightTextGUIColor;
            }
            else
            {
                textCombo.GetComponent<TextTranslator>().SetKey("Combo", " x " + combo);
                textCombo.color = textComboColor;
            }
        }
        else
        {
            objectCombo.SetActive(false);
        }
    }

    public void UpdateLevelName()
    {
        levelName.text = levelInfoData.levelInfo.levelNameTranslated;
    }

    /// <summary>
    /// Records the temporary unlock, switches to the unlocked panel and plays its show animations
    /// without checking visible.
    /// </summary>
    public void TemporaryUnlockLevel()
    {
        temporaryUnlockObject.SetActive(true);

        GameDataManager.Instance.TemporaryUnlockLevel(levelID);

        unlockedLevelOpen.SetActive(true);
        lockedLevelOpen.SetActive(false);

        for (int i = 0; i < animsRectForOpenShow.Length; i++)
        {
            animsRectForOpenShow[i].Show();
        }

        for (int i = 0; i < animsTextForOpenShow.Length; i++)
        {
            animsTextForOpenShow[i].Show();
        }

        for (int i = 0; i < animsImageForOpenShow.Length; i++)
        {
            animsImageForOpenShow[i].Show();
        }
    }

    /// <summary>
    /// Clears the temporary unlock stored for GameManager's current level ID, then rebuilds the
    /// panels from this card's unlock state. The locked panel's show animations replay when it
    /// comes back.
    /// </summary>
    public void ClearTemporaryUnlockedLevel()
    {
        temporaryUnlockObject.SetActive(false);
        GameDataManager.Instance.ClearTemporaryUnlocked(GameManager.Instance.currentLevelID);
        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            unlockedLevelOpen.SetActive(true);
            lockedLevelOpen.SetActive(false);
        }
        else
        {
            unlockedLevelOpen.SetActive(false);
            lockedLevelOpen.SetActive(true);

            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].Show();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].Show();
            }
        }
    }

    public bool ComboObjectActive()
    {
        return objectCombo.activeSelf;
    }

    /// <summary>
    /// Ignored while hidden or before ShowCallback has run, so taps during the show animation can't
    /// start the level.
    /// </summary>
    public void OnButtonStartPressed()
    {
        if (!visible || blockInput)
        {
            return;
        }
        BELNERENInfocCalls.ClearReviveTimes();
        LevelManager.Instance.StartLevelButtonPressed(levelID);
    }

    public void ShowComboNotification()
    {
        LevelSelectBoardController.Instance.ShowComboNotification();
    }

    public void ShowCrownsNotification()
    {
        LevelSelectBoardController.Instance.ShowCrownsNotification();
    }
}
