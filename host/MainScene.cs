/*
 * Builds the game's main scene in code, one GameObject per manager or controller, as the scene
 * asset would hold them. Build first makes the camera, the managers and the ball. It then puts one
 * BoardAnim per BoardManager.Board value, except the last, under a canvas. BuildBoards wires each
 * board's panel with Texts and Buttons whose listeners call the game's own methods, and Fill then
 * uses reflection to give every still-empty serialised field a plain value. The static canvas,
 * boards, uiParents and madeDepth are shared by all these steps, so Board must have run for every
 * board before Panel or On is called, and Fill must run last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using B = BoardManager.Board;

// The "Main" scene, built in code the way the real scene holds it: a GameObject for each manager and controller,
// the boards in BoardManager.Board order under the canvas, and the Texts and Buttons that the commands read and press.
// Each Button calls the method the game's button calls. References the scene would fill and that nothing here reads
// are filled last with plain objects (Fill), as Unity's serialisation never leaves them null.
public static class MainScene
{
    /// <summary>
    /// Maps each board's GameObject to the transform of its "Panel" child. Make then puts the
    /// objects it creates for a board's fields inside that panel instead of directly on the board.
    /// </summary>
    static readonly Dictionary<GameObject, Transform> uiParents = new Dictionary<GameObject, Transform>();
    /// <summary>
    /// Counts how many Make-created levels deep a GameObject sits: 1 for a child made for a scene
    /// object's field, 2 for one made for a field of a component on that child. Objects absent from
    /// the map count as 0, and Make stops creating once the owner's depth reaches 2.
    /// </summary>
    static readonly Dictionary<GameObject, int> madeDepth = new Dictionary<GameObject, int>();
    /// <summary>
    /// Set by Build before any board is made, and used by Board and by BuildBoards for objects that
    /// sit directly on the canvas rather than in a panel.
    /// </summary>
    static Transform canvas;
    /// <summary>
    /// Indexed by the integer value of a BoardManager.Board member. Panel and On read a slot, so
    /// every slot must be filled by Board before BuildBoards runs.
    /// </summary>
    static BoardAnim[] boards;

    public static void Build()
    {
        // Both maps are static, so without clearing them a second Build would keep entries keyed
        // by the GameObjects of an earlier build.
        uiParents.Clear();
        madeDepth.Clear();
        // The camera starts as a root object and is moved under the CameraRig once CameraMove
        // exists.
        var cam = Add<Camera>("MainCamera");
        cam.gameObject.AddComponent<AudioListener>();

        var levels = Add<LevelManager>();
        // Each level's id is the list's count before it is added, so ids follow the order of
        // Levels.All: the first def gets LevelID 0, the second 1, and so on.
        foreach (Levels.Def def in Levels.All) levels.levelsInfoList.Add(LevelInfo(def, levels.levelsInfoList.Count));
        var timer = Add<GameTimer>();
        timer.gameObject.AddComponent<AudioSource>();
        // Add with a parent creates a new child under the timer's GameObject rather than reusing
        // one.
        timer.debugTxt = Add<Text>("MusicDebug", timer.transform); // a developer's readout, off as in a release build
        timer.debugTxt.gameObject.SetActive(false);
        Add<GameManager>();
        // The ball hooks the game-over/win events before ExponeaManager (level_end reports the death cause the ball sets),
        // and ExponeaManager starts before MissionsManager (its first mission events carry first_game_version).
        var ball = Add<PlayerMovingTowards>("Ball");
        // Caches the ball's own transform in the field the movement script reads.
        ball.trans = ball.transform;
        // Every type in this list gets its own root GameObject named after the type, and the
        // components are added in the order listed.
        foreach (Type t in new[] { typeof(GameDataManager), typeof(ExponeaManager), typeof(MissionsManager), typeof(PluginsBinding),
                 typeof(SoundManager), typeof(ParticlesManager), typeof(MaterialManager), typeof(GameColorManager), typeof(SceneLookManager),
                 typeof(SceneElementsEventsController), typeof(SceneDiamondsRewardManager), typeof(PerfectTimeManager),
                 typeof(GameplayProgressController), typeof(TutorialManager), typeof(DetectAndroidPerformance), typeof(BELNERENProviderHelper),
                 typeof(IOSAdMobProvider), typeof(AndroidEtceteraProvider), typeof(SafeAreaController), typeof(ScreenshotController),
                 typeof(WellcomeOfferController) })
            new GameObject(t.Name).AddComponent(t);
        // Made inactive here and handed to Settings later, which holds it as its autoplayer
        // object.
        var autoplayer = Add<AutoplayerObject>();
        autoplayer.gameObject.SetActive(false);

        var camMove = Add<CameraMove>("CameraRig");
        cam.transform.SetParent(camMove.transform, false);
        // The camera rig follows the ball, and the camera itself is a child of the rig with its
        // local position kept.
        camMove.target = ball.transform;

        // The cast to RectTransform just below relies on the Canvas component turning this
        // object's Transform into a RectTransform. Children made by Child under it then get
        // RectTransforms too.
        canvas = Add<Canvas>("Canvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        ((RectTransform)canvas).sizeDelta = new Vector2(Screen.width, Screen.height);
        // BoardManager sits on the canvas itself and receives the finished boards array.
        var boardManager = canvas.gameObject.AddComponent<BoardManager>();
        // The last member of the enum gets no board. With N members, N−1 boards are made at
        // indexes 0 to N−2, which assumes the members are numbered 0, 1, 2 and so on.
        boards = new BoardAnim[Enum.GetValues(typeof(B)).Length - 1];
        // Board writes into boards[i] itself, so the return value is not needed here.
        for (int i = 0; i < boards.Length; i++) Board((B)i);
        boardManager.boards = boards;

        // BuildBoards reads the filled boards array and the autoplayer object. Fill runs after it
        // and skips fields that are already set, so everything wired here is kept.
        BuildBoards(autoplayer.gameObject);
        Fill();
    }

    /// <summary>
    /// Builds the LevelInfo for one level and a LevelInfoData asset that points back to it. The
    /// input file path is "Levels/" plus the level name, the streamed audio uses the bare name, and
    /// maxCombo comes from Levels.Taps for that def.
    /// </summary>
    static LevelManager.LevelInfo LevelInfo(Levels.Def def, int id)
    {
        var info = new LevelManager.LevelInfo
        {
            levelID = (LevelManager.LevelID)id, levelName = def.name, BPM = def.bpm, inputFileName = "Levels/" + def.name,
            streamingMP3FileName = def.name, maxCombo = Levels.Taps(def)
        };
        // Made with ScriptableObject.CreateInstance, as an asset type needs, and named after the
        // level like an asset file would be.
        var data = ScriptableObject.CreateInstance<LevelInfoData>();
        data.name = def.name;
        data.levelInfo = info;
        data.levelColorInfo = new LevelInfoData.LevelColorInfo { gradientLevelList0 = def.color0, gradientLevelList1 = def.color1 };
        info.LevelInfoDataRef = data;
        return info;
    }

    /// <summary>
    /// Wires every board. Each section takes the board's panel as parent p, puts the board's
    /// controller on the board GameObject through On, and puts buttons and labels under the panel.
    /// Some later sections use objects made in earlier ones: the rate-me controller, the offer
    /// button and the level-select ball preview.
    /// </summary>
    static void BuildBoards(GameObject autoplayer)
    {
        // Delegates such as gm.ShowSettings are bound to this GameManager instance now, while the
        // back lambda below looks up GameManager.Instance at click time.
        var gm = GameManager.Instance;
        UnityAction back = () => GameManager.Instance.BackButton();

        // level select
        Transform p = Panel(B.levelSelect);
        var levelSelect = On<LevelSelectBoardController>(B.levelSelect);
        var preview = Add<ScaleAnim>("BallPreview", p);
        preview.gameObject.AddComponent<PlayerPreviewObject>();
        levelSelect.previewBallAnim = preview;
        levelSelect.menuMusic = Add<AudioSource>("MenuMusic", p);
        levelSelect.menuMusic.clip = Resources.Load<AudioClip>("Audio/Music/Menu");
        levelSelect.menuMusic.loop = true;
        levelSelect.notificationAnim = Add<GuiRectAnim>("Notification", p);
        // The notification starts hidden and turns its GameObject off whenever it hides.
        levelSelect.notificationAnim.hideImmediatelyAtAwake = levelSelect.notificationAnim.disableObjectOnHide = true;
        levelSelect.notificationTxt = Label(levelSelect.notificationAnim.transform, "NotificationText");
        levelSelect.nextLevelButton = Btn(p, "NextLevel", levelSelect.NextLevelButton).gameObject;
        levelSelect.previousLevelButton = Btn(p, "PreviousLevel", levelSelect.PreviousLevelButton).gameObject;
        Btn(p, "Play", levelSelect.PlayButton);
        Btn(p, "Settings", gm.ShowSettings);
        Btn(p, "Missions", gm.ShowMissionsPanel);
        Btn(p, "Shop", gm.ShowShop);
        Btn(p, "Diamonds", gm.ShowDiamondShop);
        Btn(p, "Revives", gm.ShowReviveShop);
        // A lambda is needed because ShowEnergyPanel takes a bool, and a UnityAction takes no
        // arguments; false is always passed.
        Btn(p, "Lives", () => GameManager.Instance.ShowEnergyPanel(false));
        Btn(p, "Leaderboard", gm.ShowLeaderboards);
        // Made with no listener, because the listener is a method of a component that only exists
        // once the WellcomeOfferButton is added on the next step.
        var offerButton = Btn(p, "WellcomeOffer", null).gameObject.AddComponent<WellcomeOfferButton>();
        offerButton.GetComponent<Button>().onClick.AddListener(offerButton.OnButtonOfferPressed);
        // One card per level, in Levels.All order, so card i matches the level whose LevelID is i.
        levelSelect.levelObjects = new MenuLevelObject[Levels.All.Length];
        for (int i = 0; i < Levels.All.Length; i++) levelSelect.levelObjects[i] = Card(p, i, levelSelect);

        // gameplay
        p = Panel(B.gameplay);
        var gameplay = On<GameplayBoardController>(B.gameplay);
        gameplay.startButton = Btn(p, "Start", gameplay.StartButton).gameObject;
        var pause = Add<GuiRectAnim>("Pause", p);
        pause.disableObjectOnHide = true;
        // Turns the existing pause animation object into the button itself; the GameObject
        // overload adds only a Button, no Image.
        Btn(pause.gameObject, gm.SetPauseButton);
        gm.pauseButton = new[] { pause };
        Add<JumpFx>();
        GameplayProgressController.Instance.pathMarkers = new[] { Marker("BestProgressMarker") };
        var perfect = PerfectTimeManager.Instance;
        perfect.guiAnim = Add<GuiAnim>("Hud", p);
        perfect.comboTxt = Label(perfect.guiAnim.transform, "HudCombo");
        // Three crown images, all children of the HUD object.
        perfect.crownImages = new[] { Add<Image>("CrownFill0", perfect.guiAnim.transform), Add<Image>("CrownFill1", perfect.guiAnim.transform), Add<Image>("CrownFill2", perfect.guiAnim.transform) };
        var tutorialManager = TutorialManager.Instance;
        // Both tutorial messages are children of the canvas itself, not of any board's panel.
        tutorialManager.protectionMessageObject = Child(canvas, "ProtectionMessage");
        tutorialManager.protectionMessageTxt = Label(tutorialManager.protectionMessageObject.transform, "ProtectionMessageText");
        tutorialManager.gameOverCauseObject = Child(canvas, "GameOverCause");
        tutorialManager.gameOverCauseTxt = Label(tutorialManager.gameOverCauseObject.transform, "GameOverCauseText");

        // game over
        p = Panel(B.gameOver);
        var gameOver = On<GameOverBoard>(B.gameOver);
        Btn(p, "Restart", gameOver.RestartButton);
        gameOver.nextLevelButton = Btn(p, "NextLevel", gameOver.NextLevelButton).gameObject;
        Btn(p, "Menu", gameOver.MenuButton);
        Btn(p, "Missions", gm.ShowMissionsPanel);
        ScreenshotController.Instance.shareButton = Btn(p, "Share", ScreenshotController.Instance.ShareButton).gameObject;
        gameOver.crowns = Crowns(p);
        // Assigned in the game-over section because the rate-me Yes and No buttons further down
        // read gm.rateMeController.
        gm.rateMeController = On<RateMeController>(B.rateMe);

        // settings
        p = Panel(B.settings);
        var settings = On<Settings>(B.settings);
        // A second controller on the same settings board GameObject; On adds it because no
        // SettingsDebug exists there yet.
        settings.settDeb = On<SettingsDebug>(B.settings);
        // The debug buttons below are all parented to this popup object.
        Transform debug = (settings.settDeb.popupObj = Child(p, "DebugPopup")).transform; // a development build's tools
        settings.autoplayerObject = autoplayer;
        // Btn returns the Button, and its transform becomes the parent of the label, so the label
        // sits inside the button.
        settings.soundsButtonTxt = Label(Btn(p, "Sounds", settings.SwitchSounds).transform, "SoundsLabel");
        settings.musicButtonTxt = Label(Btn(p, "Music", settings.SwitchMusic).transform, "MusicLabel");
        settings.gpgsLoginButton = Btn(p, "SignIn", settings.SwitchGpgsLogin).gameObject;
        Label(settings.gpgsLoginButton.transform, "SignInLabel").gameObject.AddComponent<TextTranslator>();
        settings.restoreButton = Btn(p, "Restore", gm.RestoreIAppButton).gameObject;
        Btn(p, "Languages", settings.ShowLanguages);
        Btn(p, "About", settings.ShowAbout);
        Btn(p, "Tutorial", settings.SwitchSettingsTutorialShowHide);
        Btn(p, "Leaderboard", gm.ShowLeaderboards);
        Btn(debug, "UnlockAllLevels", settings.UnlockAllLevels);
        Btn(debug, "AddHearts", settings.AddHearts);
        Btn(debug, "AddBalls", settings.AddBalls);
        Btn(debug, "UnlockAllBallsAndHats", settings.UnlockAllBallsAndHats);
        Btn(debug, "AddMoney", settings.AddMoney);
        settings.silentAutoplayButtonTxt = Label(Btn(debug, "Autoplay", settings.SwitchSilentAutoplay).transform, "AutoplayLabel");
        settings.showFpsButtonTxt = Label(Btn(debug, "ShowFps", settings.SwitchShowFps).transform, "ShowFpsLabel");
        // These two are plain labels under the popup, with no button.
        settings.hideDebugButtonTxt = Label(debug, "HideDebugLabel");
        settings.gcCollectButtonTxt = Label(debug, "GCCollectLabel");
        Btn(debug, "ClearPrefs", settings.settDeb.PopupOk);
        Btn(debug, "No", settings.settDeb.PopupNo);
        Btn(p, "Back", back);

        // shop
        p = Panel(B.shop);
        var shop = On<Shop>(B.shop);
        shop.ballsView = Child(p, "BallsView");
        shop.hatsView = Child(p, "HatsView");
        shop.lotteryView = Child(p, "LotteryView");
        // Both scrollers are made before the Next and Previous buttons below, whose delegates bind
        // to these instances. Passing true for hats sets dontRotateFirst on the hats scroller
        // only.
        gm.shopBallsScroller = Scroller(shop.ballsView.transform, "BallsScroller", false);
        gm.shopHatsScroller = Scroller(shop.hatsView.transform, "HatsScroller", true);
        // The shop reuses the level-select ball preview instead of making its own.
        shop.playerPreview = preview.GetComponent<PlayerPreviewObject>();
        var prefabs = Child(canvas, "ItemPrefabs");
        // The holder is inactive, so every item prefab made under it starts inactive too.
        prefabs.SetActive(false);
        // Prefab objects are named kind plus item name, for example "BallRuby". Only the first
        // item in each list is unlocked by default.
        shop.balls = Items(prefabs.transform, "Ball", "Classic", "Ruby", "Emerald", "Gold");
        shop.hats = Items(prefabs.transform, "Hat", "Cap", "Crown");
        Btn(p, "Balls", shop.ShowBalls);
        Btn(p, "Hats", shop.ShowHats);
        Btn(p, "Lottery", shop.ShowLottery);
        shop.selectBallButton = Btn(shop.ballsView.transform, "SelectBall", shop.SelectBall).gameObject;
        shop.selectHatButton = Btn(shop.hatsView.transform, "SelectHat", shop.SelectHat).gameObject;
        shop.ballNameText = Label(shop.ballsView.transform, "BallName");
        shop.hatNameText = Label(shop.hatsView.transform, "HatName");
        Btn(shop.ballsView.transform, "NextBall", gm.shopBallsScroller.Next);
        Btn(shop.hatsView.transform, "NextHat", gm.shopHatsScroller.Next);
        Btn(shop.ballsView.transform, "PreviousBall", gm.shopBallsScroller.Previous);
        Btn(shop.hatsView.transform, "PreviousHat", gm.shopHatsScroller.Previous);
        shop.ballCratePriceText = Label(Btn(shop.lotteryView.transform, "BallCrate", shop.OpenBallCrate).transform, "BallCratePrice");
        shop.hatCratePriceText = Label(Btn(shop.lotteryView.transform, "HatCrate", shop.OpenHatCrate).transform, "HatCratePrice");
        Btn(p, "GetDiamonds", gm.ShowDiamondShop);
        Btn(p, "Back", gm.HideShop);
        var tutorial = Add<ShopTutorialController>("ShopTutorial", p);
        tutorial.lotteryTutorialObject = Child(shop.lotteryView.transform, "LotteryTutorial");
        gm.shopTutorialController = tutorial;
        RolledItemPanel(shop, p);

        // exit, pause
        p = Panel(B.exit);
        Btn(p, "Yes", gm.ExitGameYes);
        Btn(p, "No", gm.ExitGameNo);
        p = Panel(B.pause);
        gm.pauseBoardController = On<PauseBoardController>(B.pause);
        // Placed on the board rather than in the panel, so it is not inside the panel it hides.
        var countdown = Add<GuiRectAnim>("Countdown", boards[(int)B.pause].transform); // outside the panel that the countdown hides
        countdown.disableObjectOnHide = true;
        gm.pauseBoardController.myTxtAnim = countdown;
        gm.pauseBoardController.myTxt0 = Label(countdown.transform, "CountdownMessage");
        gm.pauseBoardController.myTxt1 = Label(countdown.transform, "CountdownNumber");
        Btn(p, "Resume", gm.PauseButtonResume);
        Btn(p, "Restart", gm.PauseButtonRestart);
        Btn(p, "Menu", gm.PauseButtonMenu);

        // energy
        p = Panel(B.energy);
        var energy = On<EnergyManager>(B.energy);
        energy.buyXEnergyForVideoButtonObject = Btn(p, "LivesForVideo", energy.ShowVideoToRefillEnergy).gameObject;
        energy.buyXEnergyForDiamondsButtonObject = Btn(p, "LivesForDiamonds", energy.AddEnergyBuy5For100Diamonds).gameObject;
        energy.infiniteEnergyButtonObject = Btn(p, "InfiniteLives", energy.InfiniteEnergyButton).gameObject;
        // The filling and infinite objects each hold the one time label shown in that state.
        GameObject filling = Child(p, "Filling"), infinite = Child(p, "Infinite");
        energy.objectsEnabledOnlyIfFilling = new[] { filling };
        energy.timeToNextEnergyIncreaseTxt = new[] { Label(filling.transform, "NextLifeTime") };
        energy.objectsEnabledOnlyIfInfinite = new[] { infinite };
        energy.timeToInfiniteEnergyEndsTxt = new[] { Label(infinite.transform, "InfiniteLivesTime") };
        Btn(p, "Back", back);

        // rate me, tutorial, missions
        p = Panel(B.rateMe);
        Btn(p, "Yes", gm.rateMeController.YesButton);
        Btn(p, "No", gm.rateMeController.NoButton);
        On<FadePlaneAndLoadingInfoControler>(B.loading);
        Btn(Panel(B.tutorial), "Back", back);
        p = Panel(B.missions);
        var missions = On<MissionsBoardController>(B.missions);
        MissionsManager.Instance.missionBoardController = missions;
        missions.missionFrames = Frames(p, "Mission");
        // These frames are children of the game-over panel, but their buttons still call the
        // missions board controller.
        missions.gameOverMissionFrames = Frames(Panel(B.gameOver), "GameOverMission");
        missions.openChestButtonObject = Btn(p, "OpenChest", missions.OpenChest).gameObject;
        // One diamonds label in the missions panel and one in the diamond shop panel, both updated
        // through the missions controller.
        missions.diamondsTexts = new[] { Label(p, "Diamonds"), Label(Panel(B.diamondShop), "Diamonds") };
        missions.gameplayNotification = Child(Panel(B.gameplay), "MissionNotification");
        missions.gameplayNotificationText = Label(missions.gameplayNotification.transform, "MissionNotificationText");
        Btn(p, "Back", back);

        // diamond shop
        p = Panel(B.diamondShop);
        var diamonds = On<DiamondShopController>(B.diamondShop);
        string[] packs = { "SmallPack", "MediumPack", "BigPack" };
        diamonds.packAmountTexts = new Text[packs.Length];
        for (int i = 0; i < packs.Length; i++)
        {
            // The loop variable is copied into pack so each lambda captures its own value 0, 1 or
            // 2. Capturing i directly would give every button the value i has after the loop,
            // which is 3.
            int pack = i;
            diamonds.packAmountTexts[i] = Label(Btn(p, packs[i], () => DiamondShopController.Instance.BuyDiamondsPack(pack)).transform, packs[i] + "Amount");
        }
        // One price label per ProductName value, indexed by the value, so the enum's members must
        // be numbered from 0 with no gaps.
        var prices = PluginsBinding.Instance.priceTexts = new Text[Enum.GetValues(typeof(PluginsBinding.ProductName)).Length];
        for (int i = 0; i < prices.Length; i++)
        {
            var product = (PluginsBinding.ProductName)i;
            // The board is chosen by the product's position in the enum. Values below
            // smallDiamondsPack go to the energy panel, values from smallDiamondsPack up to but
            // not including revivePack1 go to the diamond shop, and the rest go to the revive
            // shop. Each label is named after the product plus "Price".
            prices[i] = Label(Panel(product < PluginsBinding.ProductName.smallDiamondsPack ? B.energy : product < PluginsBinding.ProductName.revivePack1 ? B.diamondShop : B.reviveShop), product + "Price");
        }
        diamonds.diamondsForVideoButtonObject = Btn(p, "DiamondsForVideo", diamonds.BuyDiamondsForVideo).gameObject;
        Btn(p, "Back", back);

        Btn(Panel(B.registerLocalNotifications), "Back", back);
        p = Panel(B.languages);
        boards[(int)B.languages].dontHideOther = true; // a list over the settings, whose labels re-translate
        // A single language button with no listener; LanguageManager receives it in a one-item
        // array.
        On<LanguageManager>(B.languages).languageButtons = new[] { Btn(p, "Language", null) };
        // Finds the button made on the previous line by its name, so the label becomes that
        // button's child.
        Label(p.Find("Language"), "LanguageLabel");
        Btn(p, "Back", back);
        // These boards get only their panel, with no controller or buttons.
        Panel(B.shopTutorial);
        p = Panel(B.energyTutorial);
        var energyTutorial = On<EnergyTutorialController>(B.energyTutorial);
        gm.energyTutorialController = energyTutorial;
        Btn(p, "Ok", energyTutorial.OkButton);
        VideoTutorial(Panel(B.videoTutorial));
        Btn(Panel(B.redeemCode), "Back", back);

        p = Panel(B.continueFromCheckpoint);
        var cont = On<ContinueFromCheckpointController>(B.continueFromCheckpoint);
        Btn(p, "Continue", cont.ContinueButton);
        Btn(p, "Back", cont.BackButton);
        cont.checkpointMarker = Marker("CheckpointMarker");
        Panel(B.waitingForIAP);
        p = Panel(B.share);
        Btn(p, "Share", PluginsBinding.Instance.ShowShare);
        Btn(p, "Back", back);

        p = Panel(B.wellcomeOffer);
        var offer = WellcomeOfferController.Instance;
        // The level-select offer button made at the start of BuildBoards becomes one of the
        // objects the welcome offer controls, so the level-select section must run first.
        offer.objectsOfWellcomeOffer.Add(offerButton.gameObject);
        offer.timeOfWellcomeOffer.Add(Label(p, "OfferTime"));
        Btn(p, "StarterPack", offer.BuyStarterPack);
        Btn(p, "ProPack", offer.BuyProPack);
        Btn(p, "Back", back);
        Btn(Panel(B.skipsShop), "Back", back);

        p = Panel(B.reviveShop);
        var revives = On<ReviveManager>(B.reviveShop);
        revives.revivesForVideoButtonObject = Btn(p, "RevivesForVideo", revives.ShowVideoForRevives).gameObject;
        revives.packAmountTexts = new Text[3];
        // The same per-iteration copy as the diamond packs, so the three buttons buy packs 0, 1
        // and 2.
        for (int i = 0; i < 3; i++) { int pack = i; revives.packAmountTexts[i] = Label(Btn(p, "RevivePack" + i, () => ReviveManager.Instance.BuyRevivesPack(pack)).transform, "RevivePackAmount" + i); }
        Btn(p, "Back", back);
        // Panel returns the same transform on each call, so the amount label and the Ok button
        // share one panel.
        revives.dailyBonusAmountText = Label(Panel(B.dailyBonusRevive), "DailyBonusAmount");
        Btn(Panel(B.dailyBonusRevive), "Ok", revives.DailyBonusOkButton);
        p = Panel(B.about);
        On<AboutBoardController>(B.about);
        Btn(p, "Back", back);
    }

    /// <summary>
    /// Builds the menu card for level index. Set reaches the card's fields by name, public or not.
    /// Locked and unlocked states are two sibling objects, and the start, info and crown parts sit
    /// under them.
    /// </summary>
    static MenuLevelObject Card(Transform parent, int index, LevelSelectBoardController levelSelect)
    {
        var card = Add<MenuLevelObject>("Card" + Levels.All[index].name, parent);
        Transform c = card.transform;
        var gradientTop = Add<Image>("GradientTop", c);
        gradientTop.gameObject.AddComponent<GuiImageAnim>();
        Set(card, "gradientTop", gradientTop);
        var gradientBottom = Add<Image>("GradientBottom", c);
        gradientBottom.gameObject.AddComponent<GuiImageAnim>();
        Set(card, "gradientBottom", gradientBottom);
        card.gameObject.AddComponent<Image>();
        Set(card, "levelStaticImage", Add<Image>("StaticImage", c).gameObject);
        // The unlocked state is a bare child, while the locked state carries an Image with the
        // lock image inside it.
        Transform unlocked = Child(c, "Unlocked").transform, locked = Add<Image>("Locked", c).transform;
        Set(card, "unlockedLevelOpen", unlocked.gameObject);
        Set(card, "lockedLevelOpen", locked.gameObject);
        Set(card, "lockClosed", Add<Image>("Lock", locked));
        Set(card, "textProgress", Label(unlocked, "Progress"));
        Transform comboObject = Child(unlocked, "ComboObject").transform;
        Set(card, "objectCombo", comboObject.gameObject);
        var combo = Add<Text>("Combo", comboObject);
        combo.gameObject.AddComponent<TextTranslator>();
        Set(card, "textCombo", combo);
        // The dark-mode button is made without a listener, because its handler belongs to the
        // DarkModeSwitch added on the same step.
        var dark = Btn(c, "DarkMode", null).gameObject.AddComponent<DarkModeSwitch>();
        dark.gameObject.AddComponent<GuiRectAnim>();
        dark.GetComponent<Button>().onClick.AddListener(dark.SwitchButton);
        card.darkModeSwitch = dark;
        Set(card, "startButton", Btn(unlocked, "StartLevel", card.OnButtonStartPressed).gameObject);
        // Every card's unlock button calls the same level-select method.
        Set(card, "unlockedLevelTemporaryButton", Btn(locked, "UnlockForVideo", levelSelect.UnlockForVideoButton).gameObject);
        Btn(comboObject, "ComboInfo", card.ShowComboNotification);
        Btn(unlocked, "CrownsInfo", card.ShowCrownsNotification);
        Set(card, "crownHolders", Crowns(unlocked));
        return card;
    }

    // A marker over a brick of the path: a text and its show/hide animation at each of the four corners.
    static PathMarker Marker(string name)
    {
        var marker = Add<PathMarker>(name);
        marker.trans = marker.transform;
        marker.anims = new Animation[4];
        marker.texts = new TextMesh[4];
        for (int i = 0; i < 4; i++)
        {
            marker.anims[i] = Add<Animation>("Corner" + i, marker.transform);
            marker.anims[i].AddClip("Show", 0.5f);
            marker.anims[i].AddClip("Hide", 0.5f);
            marker.texts[i] = Add<MeshRenderer>("Text", marker.anims[i].transform).gameObject.AddComponent<TextMesh>();
        }
        // One board renderer for the whole marker, beside its four corners.
        marker.rends = new[] { Add<MeshRenderer>("Board", marker.transform) };
        return marker;
    }

    /// <summary>
    /// Makes exactly three crown holders under parent. Each one's enabledCrown is a Text child, so
    /// showing or hiding a crown toggles that label.
    /// </summary>
    static MenuCrownHolder[] Crowns(Transform parent)
    {
        var crowns = new MenuCrownHolder[3];
        for (int i = 0; i < 3; i++)
        {
            crowns[i] = Add<MenuCrownHolder>("CrownHolder" + i, parent);
            Text crown = Label(crowns[i].transform, "Crown" + i);
            crown.text = "crown"; // placeholder art for a crown the level holds
            crowns[i].enabledCrown = crown.gameObject;
        }
        return crowns;
    }

    /// <summary>
    /// Makes one frame per constMissionsCount. Frame i's Collect and Skip buttons pass i through a
    /// per-iteration copy, and they look up the missions board controller at click time. This means
    /// the game-over frames act on the same controller as the missions panel.
    /// </summary>
    static MissionFrame[] Frames(Transform parent, string name)
    {
        var frames = new MissionFrame[MissionsManager.constMissionsCount];
        for (int i = 0; i < frames.Length; i++)
        {
            int index = i;
            frames[i] = Add<MissionFrame>(name + i, parent);
            frames[i].collectButtonObject = Btn(frames[i].transform, "Collect" + i, () => MissionsManager.Instance.missionBoardController.CollectMission(index)).gameObject;
            frames[i].skipButtonObject = Btn(frames[i].transform, "Skip" + i, () => MissionsManager.Instance.missionBoardController.SkipMissionByVideo(index)).gameObject;
        }
        return frames;
    }

    /// <summary>
    /// The GameObject is made inactive before the components are added. Its Scroller and
    /// RotateScrollerBalls then stay off until something activates it.
    /// </summary>
    static Scroller Scroller(Transform parent, string name, bool hats)
    {
        var go = Child(parent, name);
        go.SetActive(false);
        var scroller = go.AddComponent<Scroller>();
        go.AddComponent<RotateScrollerBalls>().dontRotateFirst = hats;
        return scroller;
    }

    /// <summary>
    /// Makes one prefab per name under holder, each with an empty mesh and a renderer. Rarity
    /// cycles with the index: items 0 to 3 get rarity values 0 to 3, and a fifth item would get 0
    /// again. Only item 0 is unlocked by default.
    /// </summary>
    static CosmeticItem[] Items(Transform holder, string kind, params string[] names)
    {
        var items = new CosmeticItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var prefab = Child(holder, kind + names[i]);
            prefab.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            prefab.AddComponent<MeshRenderer>();
            items[i] = new CosmeticItem { itemName = names[i], rarity = (CosmeticItem.Rarity)(i % 4), prefab = prefab, unlockedByDefault = i == 0 };
        }
        return items;
    }

    /// <summary>
    /// Builds the panel that shows a rolled lottery item. Both use buttons call shop.UseRolledItem,
    /// and the back button returns to the lottery view.
    /// </summary>
    static void RolledItemPanel(Shop shop, Transform parent)
    {
        var panel = Add<RolledItemPanel>("RolledItemPanel", parent);
        Transform t = panel.transform;
        shop.rolledItemPanel = panel;
        Set(panel, "tapToOpenObject", Btn(t, "TapToOpen", panel.ShowObject).gameObject);
        var buttons = Add<GuiRectAnim>("RolledButtons", t);
        Set(panel, "buttonsParent", buttons);
        Set(panel, "hatsButton", Btn(buttons.transform, "UseHat", shop.UseRolledItem).gameObject);
        Set(panel, "ballsButton", Btn(buttons.transform, "UseBall", shop.UseRolledItem).gameObject);
        var labels = Add<GuiRectAnim>("RolledLabels", t);
        Set(panel, "labelsParents", new[] { labels });
        Set(panel, "duplicateText", Label(labels.transform, "RolledKind"));
        Set(panel, "itemNameText", Label(labels.transform, "RolledName"));
        Transform rolledItem = Child(t, "RolledItem").transform; // scaled to nothing while no item is shown
        Set(panel, "rolledItemParent", rolledItem);
        var rarity = Add<Image>("Rarity", rolledItem);
        Label(rarity.transform, "RarityLabel");
        Set(panel, "rarityLabel", rarity);
        var back = Add<GuiRectAnim>("RolledBack", t);
        // All three groups turn their GameObject off when hidden.
        buttons.disableObjectOnHide = labels.disableObjectOnHide = back.disableObjectOnHide = true;
        Btn(back.gameObject, shop.ShowLottery);
        Set(panel, "backButtonParent", back);
        // Four colours for the rarity label: white, green, a blue and a gold.
        Set(panel, "rarityColors", new[] { Color.white, Color.green, new Color(0.3f, 0.5f, 1f), new Color(1f, 0.8f, 0.2f) });
        var rays = Add<RotatingRays>("Rays", t);
        // Set assigns the rays' private parents by field name, as on the panel.
        Set(rays, "rayParentA", Child(rays.transform, "RaysA"));
        Set(rays, "rayParentB", Child(rays.transform, "RaysB"));
        Set(panel, "rays", rays);
    }

    /// <summary>
    /// Sets up two tutorial pages, each paired with a clip entry by index. Both entries are for the
    /// Prelude level and use empty VideoClip objects, and they differ only in their description
    /// key.
    /// </summary>
    static void VideoTutorial(Transform parent)
    {
        var controller = On<VideoTutorialController>(B.videoTutorial);
        controller.clipsData = new[]
        {
            new VideoTutorialController.TutorialClipData { levelID = LevelManager.LevelID.Prelude, clip = new UnityEngine.Video.VideoClip(), descriptionKey = "TutorialTap" },
            new VideoTutorialController.TutorialClipData { levelID = LevelManager.LevelID.Prelude, clip = new UnityEngine.Video.VideoClip(), descriptionKey = "TutorialTurn" },
        };
        controller.subPanels = new VideoTutorialSubPanelBase[2];
        for (int i = 0; i < 2; i++)
        {
            // Each page has a video player on a RawImage object, a fallback Image and a text, and
            // its Next button calls the controller.
            var panel = Add<VideoTutorialSubPanel>("TutorialPage" + i, parent);
            var video = Add<UnityEngine.Video.VideoPlayer>("Video", panel.transform);
            video.gameObject.AddComponent<RawImage>();
            Set(panel, "videoPlayer", video);
            Set(panel, "staticImageForLowMemory", Add<Image>("Image", panel.transform));
            Set(panel, "text", Label(panel.transform, "TutorialText" + i));
            panel.button = Btn(panel.transform, "Next", controller.NextButton).gameObject;
            controller.subPanels[i] = panel;
        }
        Btn(parent, "Back", controller.BackButton);
    }

    // ---- building blocks ----

    static BoardAnim Board(B board)
    {
        // The board is named after its enum member plus "Board". Its single GuiAnim "Panel" is the
        // first and only entry of guiAnims, and Panel relies on that.
        var anim = Add<BoardAnim>(board + "Board", canvas);
        var panel = Add<GuiAnim>("Panel", anim.transform);
        anim.guiAnims = new[] { panel };
        // Recording the panel here makes Make put objects for this board's fields inside the panel
        // rather than beside it.
        uiParents[anim.gameObject] = panel.transform;
        boards[(int)board] = anim;
        return anim;
    }

    /// <summary>
    /// Only valid after Board has run for that member; the result is the first guiAnim's transform.
    /// </summary>
    static Transform Panel(B board) { return boards[(int)board].guiAnims[0].transform; }

    /// <summary>
    /// Returns the existing T on the board's GameObject if there is one, so a second call for the
    /// same type gives the same component.
    /// </summary>
    static T On<T>(B board) where T : Component
    {
        return Add<T>(boards[(int)board].gameObject);
    }

    /// <summary>
    /// Always makes a new child GameObject, named after T when no name is given, so two calls with
    /// the same name give two objects.
    /// </summary>
    public static T Add<T>(string name = null, Transform parent = null) where T : Component
    {
        return Add<T>(Child(parent, name ?? typeof(T).Name));
    }

    static T Add<T>(GameObject go) where T : Component
    {
        // Uses Unity's object truth test, so a destroyed component counts as missing and a new one
        // is added.
        T component = go.GetComponent<T>();
        return component ? component : go.AddComponent<T>();
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        // UI children of a RectTransform parent get a RectTransform before parenting, so they are
        // laid out as UI.
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        // A null parent leaves the object at the scene root; false keeps its local position,
        // rotation and scale.
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(Transform parent, string name)
    {
        return Add<Text>(name, parent);
    }

    /// <summary>
    /// The button's GameObject carries an Image and a Button. A null onClick leaves the button
    /// without a listener, for callers that add one themselves.
    /// </summary>
    static Button Btn(Transform parent, string name, UnityAction onClick)
    {
        var image = Add<Image>(name, parent);
        return Btn(image.gameObject, onClick);
    }

    static Button Btn(GameObject go, UnityAction onClick)
    {
        var button = Add<Button>(go);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Looks the field up on the object's runtime type, public or non-public. Private fields
    /// declared on a base class are not found this way.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Fills what Unity's serialisation would: arrays, lists, strings and serializable classes never null; the
    // references the scene holds point to plain objects (a child named "<Class>.<field>"; a manager already in the scene).
    static void Fill()
    {
        // Each component is filled at most once. Fill(c) creates new GameObjects with game
        // components on them, so passes repeat until one finds no new component. The depth limit
        // in Make stops the chain after two levels.
        var done = new HashSet<MonoBehaviour>();
        bool more = true;
        while (more)
        {
            more = false;
            // Includes inactive objects, such as the autoplayer, the item prefabs and the
            // scrollers.
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(LevelManager.mainSceneName).GetRootGameObjects())
                foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (c.GetType().Assembly == typeof(GameManager).Assembly && done.Add(c))
                    {
                        Fill(c);
                        more = true;
                    }
        }
    }

    static void Fill(Component c)
    {
        // Walks from the runtime type up to MonoBehaviour. DeclaredOnly makes each field visit
        // once, at its declaring class, and this also reaches private fields of base classes.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Skips readonly fields, non-public fields without SerializeField, and fields
                // marked NonSerialized, so only fields Unity would serialise are filled.
                if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                object value = f.GetValue(c);
                // For Unity objects the overloaded truth test counts a destroyed object as empty.
                // Any other non-null value, including every value type, is left as it is.
                if (value is UnityEngine.Object o ? o : value != null) continue;
                object made = Make(f.FieldType, c, f.Name);
                // A null from Make leaves the field untouched.
                if (made != null) f.SetValue(c, made);
            }
    }

    /// <summary>
    /// Returns a plain value for a field of the given type, or null when none is made. The cases
    /// are checked in order: strings become "", arrays and lists are created, curves, materials,
    /// events and gradients are built, and serialisable classes with a parameterless constructor
    /// are instantiated. Singleton MonoBehaviours resolve to their Instance, and other Unity
    /// objects get a new child GameObject.
    /// </summary>
    static object Make(Type type, Component owner, string name)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray)
        {
            Type e = type.GetElementType();
            // Arrays of Text, GameObject or Image get one element, made recursively under the name
            // "<field>[0]". Arrays of any other element type are empty.
            var array = Array.CreateInstance(e, e == typeof(Text) || e == typeof(GameObject) || e == typeof(Image) ? 1 : 0);
            if (array.Length == 1) array.SetValue(Make(e, owner, name + "[0]"), 0);
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        // A curve that rises from 0 at time 0 to 1 at time 0.5 and falls back to 0 at time 1.
        if (type == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        if (type == typeof(Material)) return new Material(Shader.Find("Standard"));
        if (type == typeof(UnityEvent) || type == typeof(Gradient)) return Activator.CreateInstance(type);
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
            return type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        // A MonoBehaviour type with a public static Instance property gets that property's current
        // value, a manager already in the scene, and no new object.
        if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public) != null)
            return type.GetProperty("Instance").GetValue(null);
        int depth;
        madeDepth.TryGetValue(owner.gameObject, out depth);
        // An owner made at depth 2 gets nothing. For example, a scene component at depth 0 gets
        // child objects at depth 1, a component on one of those gets children at depth 2, and a
        // component there gets null.
        if (depth >= 2) return null;
        Transform parent;
        // Owners on a board use the board's panel as parent, and every other owner uses its own
        // transform.
        if (!uiParents.TryGetValue(owner.gameObject, out parent)) parent = owner.transform;
        // The new object is named "<owner class>.<field>", or "<owner class>.<field>[0]" for an
        // array element.
        var go = Child(parent, owner.GetType().Name + "." + name);
        // The depth is recorded before the type checks, so it is in place when Fill later reaches
        // components on this object.
        madeDepth[go] = depth + 1;
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        // Other Unity object types and abstract component types get null here, leaving the field
        // unset.
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
        // Components whose type name contains "Text", other than Text and TextMesh themselves, get
        // a Text on the same object first.
        if (type.Name.Contains("Text") && type != typeof(Text) && type != typeof(TextMesh)) go.AddComponent<Text>();
        // A GuiImageAnim gets an Image beside it, as the level cards give theirs.
        if (type == typeof(GuiImageAnim)) go.AddComponent<Image>();
        return go.AddComponent(type);
    }
}
