// The example's scene 0, doing Unity's loader's part: it builds in code the objects the scripts look up,
// sets their serialized fields by name with reflection, gives them blank placeholder art and wires every
// button, toggle and input to the method its script offers for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HedgehogTeam.EasyTouch;
using Tetris;
using UnityEngine;

/// <summary>
/// The scene builder registered as scene 0
/// </summary>
public static class Scene
{
    /// <summary>
    /// GameController._testBuild of the next build
    /// </summary>
    public static bool TestBuild;

    /// <summary>
    /// The keys the game saves
    /// </summary>
    private static readonly string[] SavedKeys =
    {
        "CounterSteps", "GameVersion", "FirstRun", "SoundEnable", "MusicEnable", "EnvironmentColor", "BestScore",
        "Coins", "TotalSkins", "OpenSkins", "TotalPatterns", "OpenPatterns", "SpinnerIsUse", "NightMode",
        "VideoReward", "RateGames", "SaveLastGame", "SaveIsAvailable", "FieldColumns", "FieldROWS", "SpeedInitial",
        "SpeedIncreaseStart", "SpeedIncreaseSteps", "SpeedMax", "SpeedAdditionValue", "ReleaseBuild"
    };

    /// <summary>
    /// Builds every object that the scripts and the console host look up, in a fixed order:
    /// GameController, then the script objects, then the UI tree under "UI Root" with each script's
    /// fields set as its parts exist. Host.Use finds objects by GameObject name, and Host.Print
    /// reports the panel names in its list, "Hint" and the screens by name. Renaming an object here
    /// therefore changes what the typed commands reach. Set throws MissingFieldException for any
    /// field name a script lacks, which stops the build at that call.
    /// </summary>
    public static void Build()
    {
        // GameController first, as the script execution order puts it
        Set(Add<GameController>("GameController"), "_testBuild", TestBuild, "_playerPrefsPrivatKey", "example-private-key",
            "_playerPrefsKeys", SavedKeys, "_currentVersion", 1, "_totalSkins", 10);

        // The scripts; their fields are set below, before their Awake runs
        Add<URLS>("URLS");
        // Only the scripts whose fields or methods are used further down are kept in locals; the
        // others are added just so that they exist in the scene.
        ColorManager colors = Add<ColorManager>("ColorManager");
        SoundController sound = Add<SoundController>("SoundController");
        PoolCollection pools = Add<PoolCollection>("PoolCollection");
        WorldManager world = Add<WorldManager>("WorldManager");
        AdsController ads = Add<AdsController>("AdsController");
        IAPController iap = Add<IAPController>("IAPController");
        SocialController social = Add<SocialController>("SocialController");
        Add<SaveGameProcess>("SaveGameProcess");
        Add<InputController>("InputController");
        Add<EasyTouch>("EasyTouch");
        NativeAndroid android = Add<NativeAndroid>("NativeAndroid");
        NativeIOS ios = Add<NativeIOS>("NativeIOS");
        GUIController gui = Add<GUIController>("GUIController");
        GUIAnimator animator = Add<GUIAnimator>("GUIAnimator");
        GUIGameOver gameOver = Add<GUIGameOver>("GUIGameOver");
        SkinManagerNGUI skins = Add<SkinManagerNGUI>("SkinManagerNGUI");
        VideoReward video = Add<VideoReward>("VideoReward");
        SpinnerVideoReward spinner = Add<SpinnerVideoReward>("SpinnerVideoReward");
        CrystallManager crystals = Add<CrystallManager>("CrystallManager");
        Tutorial tutorial = Add<Tutorial>("Tutorial");
        DebugSettings debug = Add<DebugSettings>("DebugSettings");
        ConsoleDebiging console = Add<ConsoleDebiging>("ConsoleDebiging");
        RateApp rate = Add<RateApp>("RateApp");

        // The sizes follow ColorManager's own indexing: two tutorial states, two shop states, and
        // block colours indexed by value - 1, so 16 entries cover values 1 to 16.
        colors._TutorialColors = Colors(2);
        colors._blockColors = Colors(16);
        colors._guiColors = Colors(4);
        colors._skinsInShop = Colors(2);

        // Every AudioSource sits on the SoundController's own object and gets a blank clip, so no
        // slot in the array handed to _audioSources is null.
        AudioSource[] sources = new AudioSource[13];
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i] = sound.gameObject.AddComponent<AudioSource>();
            sources[i].clip = new AudioClip();
        }
        Set(sound, "_audioSources", sources);

        // Set takes name and value in pairs, so each odd argument here is the value for the field
        // named just before it.
        Set(ads, "_publisherIDRelease", "release-publisher-id", "_publisherIDTest", "test-publisher-id");
        Set(iap, "ANDROID_BASE64_KEY", "example-base64-public-key");
        // The loop hands each native script to Set as Component, so the four fields are looked up
        // on each object's runtime type.
        foreach (Component native in new Component[] { android, ios })
        {
            Set(native, "_openFacebookTitle", "Facebook/Title", "_openFacebookMessage", "Facebook/Message",
                "_locolizedKeyShareHiScore", "Share/HiScore", "_locolizedKeyShareNewSkin", "Share/NewSkin");
        }

        // Crystal pool (number 2): an inactive prefab cloned on demand
        GameObject crystal = Obj("Crystal");
        // The prefab carries a UISprite, a TweenPosition that starts disabled and the Crystall
        // script, and is deactivated only after its components are in place.
        crystal.AddComponent<UISprite>();
        Tween<TweenPosition>(crystal);
        Crystall crystalScript = crystal.AddComponent<Crystall>();
        crystal.SetActive(false);
        // _prefab holds the Crystall component rather than its GameObject, and clones go under a
        // separate root object named "CrystalPool".
        PoolCollection.Pool pool = new PoolCollection.Pool();
        Set(pool, "_number", 2, "_prefab", crystalScript, "_parent", Obj("CrystalPool").transform);
        Set(pools, "_pools", new[] { pool });

        // The field and its block prefab: UISprite and TweenScale, a UILabel on child 0
        Transform field = Obj("Field").transform;
        // The block prefab has no parent, so it stays at the scene root and not under Field; its
        // TweenScale starts from half size on x and y.
        GameObject block = BlockObject("Block", null);
        TweenScale blockScale = Tween<TweenScale>(block);
        blockScale.from = new Vector3(0.5f, 0.5f, 1f);
        block.SetActive(false);
        // "Skin0" is the first of the names built later for _skinNames ("Skin" + i), so the
        // starting skin is in that list.
        Set(world, "_blockPrefab", block, "_fieldParent", field, "_skinName", "Skin0");

        Transform ui = Obj("UI Root").transform;
        // The coins label sits directly under UI Root, and CrystalCollector is its child; both are
        // handed on below, to the GUI controller and to the crystal manager.
        UILabel coins = Label("Coins", ui);
        Transform collector = Obj("CrystalCollector", coins.transform).transform;

        // Popups shared by both video rewards
        Transform popups = Add<UIPanel>("Popups", ui).transform;
        // Both popups start at alpha 0, and Host.Shown treats alpha 0 as hidden, so they appear in
        // Print's "open:" list only while a tween has raised them.
        TweenAlpha noResult = Fader("NoResult", popups, 0f, 1f);
        noResult.duration = 0.5f;
        TweenAlpha notReady = Fader("NotReady", popups, 0f, 1f);
        // The curve goes 0, then 1 at the midpoint, then back to 0; over the 2 s duration NotReady
        // is fully shown at 1 s and gone again at 2 s.
        notReady.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        notReady.duration = 2f;

        // Main menu
        UIPanel menu = Panel("MainMenu", ui, 1f);
        Transform m = menu.transform;
        // Host.Describe lists only buttons with at least one onClick entry, so every button made
        // through Button appears under "buttons:".
        Button("Play", m, gui.Play);
        // The Price label is child 0 of the MenuVideoReward button, so Describe shows its text in
        // brackets; menuPrice.transform.parent is that button, and it is used again for the video
        // and skin scripts.
        UILabel menuPrice = Add<UILabel>("Price", Button("MenuVideoReward", m, video.ShowVideoReward).transform);
        GameObject menuSkin = Button("MenuNewSkin", m, skins.OpenNewSkin);
        GameObject noAds = Button("NoAds", m, iap.NoAds);
        GameObject restore = Button("Restore", m, iap.RestoreTransactions);
        Button("Leaderboard", m, social.ShowLeaderboard);
        Button("Facebook", m, () => android.RequestOpenFacebook(null, "com.example.facebook", "https://www.facebook.com/example"));
        Button("OtherAppHop", m, android.OpenOtherAppsHop);
        Button("OtherAppTurn", m, android.OpenOtherAppsTurn);
        Button("Message", m, () => android.OpenMessage("Message/NoVideo"));
        Button("SettingsArea", m, debug.OnOpenSettings);
        // The ten shop items match the count of 10 used for _totalSkins, Textures(10) and
        // _skinNames.
        Transform shop = Obj("Shop", m).transform;
        Transform shopSkins = Obj("ShopSkins", shop).transform;
        for (int i = 0; i < 10; i++)
        {
            // These items are plain UIButtons with no onClick entry, so Describe leaves them out
            // of the "buttons:" line.
            Transform item = Add<UIButton>("ShopSkin" + i, shopSkins).transform;
            Add<UITexture>("Texture", item);
            Obj("Lock", item);
        }
        Set(console, "_skinLabel", Label("SkinLabel", shop), "_skinParent", shopSkins);

        // Tutorial: four checks, the finger (press scale on child 0, fade on child 1), the hint and the ghost block
        UIPanel tutorialPanel = Panel("Tutorial", ui, 0f);
        // Checks is created before Finger, and the four check sprites are its children in order
        // Check0 to Check3.
        Transform checks = Obj("Checks", tutorialPanel.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            Add<UISprite>("Check" + i, checks);
        }
        UIWidget finger = Add<UIWidget>("Finger", tutorialPanel.transform);
        TweenPosition fingerMove = Tween<TweenPosition>(finger.gameObject);
        // Press is created before Trail, so it is child 0 of Finger and Trail is child 1, the
        // layout the tutorial comment relies on.
        Tween<TweenScale>(Obj("Press", finger.transform)).to = new Vector3(0.8f, 0.8f, 1f);
        Fader("Trail", finger.transform, 1f, 0f);
        // BlockObject adds its label first, so GetChild(0) on the ghost returns the Number label
        // that the Block built next reads.
        GameObject ghost = BlockObject("Ghost", field);
        Set(ghost.AddComponent<TutorialGhostBlock>(), "_fihgerTweenPosition", fingerMove);
        WorldManager.Block ghostBlock = new WorldManager.Block
        {
            _transform = ghost.transform,
            _sprite = ghost.GetComponent<UISprite>(),
            _label = ghost.transform.GetChild(0).GetComponent<UILabel>()
        };
        // Step 1 moves the finger from x 0 to x -400 and step 4 from x 0 to x 400, both at y -300.
        Set(tutorial, "_ghostBlock", ghostBlock, "_checksParent", checks, "_fingerContainer", finger,
            "_descriptionLabel", Label("Hint", tutorialPanel.transform), "_localizeStep1", "Tutorial/Step1",
            "_localizeStep2", "Tutorial/Step2", "_localizeStep3", "Tutorial/Step3",
            "_step1From", new Vector3(0f, -300f, 0f), "_step1To", new Vector3(-400f, -300f, 0f),
            "_step4From", new Vector3(0f, -300f, 0f), "_step4To", new Vector3(400f, -300f, 0f));

        // Game
        UIPanel gamePanel = Panel("Game", ui, 0f);
        Set(gui, "_scoreLabel", Label("Score", gamePanel.transform), "_coinsLabel", coins, "_iapButtons", new[] { noAds, restore });

        // Game over
        UIPanel overPanel = Panel("GameOver", ui, 0f);
        Transform o = overPanel.transform;
        // Restart and Play call the same gui.Play.
        Button("Restart", o, gui.Play);
        UILabel overPrice = Add<UILabel>("Price", Button("GameOverVideoReward", o, video.ShowVideoReward).transform);
        // FreeSpin and Spin call the same spinner.Spin; Spin starts inactive, so Host.Use cannot
        // click it until a script activates it.
        GameObject freeSpin = Button("FreeSpin", o, spinner.Spin);
        GameObject videoSpin = Button("Spin", o, spinner.Spin);
        videoSpin.SetActive(false);
        // Each Share click passes a new 1x1 texture.
        Button("Share", o, () => android.ShareMedia(new Texture2D(1, 1), true));
        Set(gameOver, "_scoreLabel", Label("FinalScore", o), "_bestScoreLabel", Label("BestScore", o), "_interstitialEvery", 3,
            "_newSkinButton", Button("GameOverNewSkin", o, skins.OpenNewSkin), "_videoRewardButton", overPrice.transform.parent.gameObject,
            "_freeSpinButton", freeSpin, "_videoSpinButton", videoSpin);

        // Reward wheel: twelve sectors (sprite on child 0, price label), the pointer with its flicker, the buttons
        UIPanel spinnerPanel = Panel("SpinnerPanel", ui, 0f);
        Transform s = spinnerPanel.transform;
        Transform wheel = Obj("Wheel", s).transform;
        UILabel[] prices = new UILabel[12];
        int[] rewards = new int[12];
        // Sector i gets the reward (i + 1) * 10: sector 0 gets 10 and sector 11 gets 120.
        for (int i = 0; i < 12; i++)
        {
            Transform sector = Obj("Sector" + i, wheel).transform;
            Add<UISprite>("Sprite", sector);
            prices[i] = Label("Price", sector);
            rewards[i] = (i + 1) * 10;
        }
        Transform pointer = Obj("Spinner", s).transform;
        Tween<TweenScale>(pointer.gameObject).to = new Vector3(1.2f, 1.2f, 1f);
        Obj("Flicker", pointer).SetActive(false);
        UILabel won = Label("SpinnerWin", s);
        won.alpha = 0f;
        Tween<TweenAlpha>(won.gameObject).from = 0f;
        GameObject getReward = Button("GetReward", s, spinner.OnGetReward);
        // Host.Shown returns false for a zero x scale, so GetReward is neither listed nor
        // clickable until its TweenScale, which starts from zero, grows it.
        getReward.transform.localScale = Vector3.zero;
        TweenScale rewardScale = Tween<TweenScale>(getReward);
        rewardScale.from = Vector3.zero;
        GameObject respin = Button("Respin", s, spinner.Respin);
        // The same inactive Respin object is also handed to the animator as _reEarnButton further
        // down.
        respin.SetActive(false);
        Button("CloseSpinner", s, spinner.HideMenu);
        Set(spinner, "_mainPanel", spinnerPanel, "_gameobjectReEarnButton", respin, "_labelAfterPrice", won,
            "_fadeSpinnerSprite", Fader("SpinnerFade", s, 0f, 1f), "_widgetNoResult", noResult, "_videoNotReady", notReady,
            "_rewardButtonTweenScale", rewardScale, "_spinnerTransform", pointer, "_priceRevardLabels", prices,
            "_spinnerSectorColors", Colors(12), "_videoReward", rewards);
        // The order of _screens decides which panel Print reports when more than one is at alpha
        // 1.
        Set(animator, "_screens", new[] { menu, tutorialPanel, gamePanel, overPanel }, "_reEarnButton", respin);
        // Both price labels, the menu's and the game over one, are given to the video script; the
        // menu button is its _buttonTransform.
        Set(video, "_buttonTransform", menuPrice.transform.parent, "_labelPrice", new[] { menuPrice, overPrice },
            "_labelBeforePrice", Label("VideoBefore", popups), "_labelAfterPrice", Label("VideoAfter", popups),
            "_widgetNoResult", noResult, "_videoNotReady", notReady, "_videoRewardMin", 40, "_videoRewardMax", 100,
            "_videoRewardStep", 20);
        Set(skins, "_skinTextures", Textures(10), "_skinNames", Enumerable.Range(0, 10).Select(i => "Skin" + i).ToArray(),
            "_newSkinPrice", 200, "_newSkinButton", menuSkin, "_videoRewardButton", menuPrice.transform.parent.gameObject);

        // Crystals: the panel's child 0 is the fade background; the counter fades and scales
        UIPanel crystalPanel = Panel("CrystalPanel", ui, 0f);
        // Fade is added before Counter and Crystalls so that it is child 0 of the crystal panel.
        Add<UISprite>("Fade", crystalPanel.transform);
        UILabel counter = Label("Counter", crystalPanel.transform);
        Tween<TweenAlpha>(counter.gameObject).to = 0f;
        Tween<TweenScale>(counter.gameObject).from = new Vector3(1.5f, 1.5f, 1f);
        Set(crystals, "_crystallsParent", Obj("Crystalls", crystalPanel.transform).transform, "_crystallsCollector", collector,
            "_counterLabel", counter, "_curveSpawn", Linear(), "_curveCollect", Linear(), "_crystallsOnField", new List<Crystall>());

        // Rate prompt: stars "1Star".."5Star" (RateApp reads the digit), thanks and submit after
        UIPanel ratePanel = Panel("RatePanel", ui, 0f);
        // The fade tween sits on the rate panel itself and starts from alpha 0.
        TweenAlpha rateFade = Tween<TweenAlpha>(ratePanel.gameObject);
        rateFade.from = 0f;
        rateFade.duration = 0.3f;
        UIWidget before = Add<UIWidget>("RateBefore", ratePanel.transform);
        UIWidget after = Add<UIWidget>("RateAfter", ratePanel.transform);
        // RateAfter starts at alpha 0, so RateSubmit inside it stays hidden from Host until a
        // script raises that alpha.
        after.alpha = 0f;
        UIToggle[] stars = new UIToggle[5];
        for (int i = 0; i < 5; i++)
        {
            // The names run "1Star" to "5Star" because the index is shifted by one; they are
            // UIToggles, so Host.Use clicks them and Describe marks each one that is on with *.
            stars[i] = Add<UIToggle>((i + 1) + "Star", before.transform);
            stars[i].gameObject.AddComponent<UISprite>();
            EventDelegate.Add(stars[i].onChange, rate.SetStars);
        }
        Button("RateNotNow", before.transform, rate.OnNotNow);
        Button("RateCancel", before.transform, rate.OnCancel);
        Button("RateSubmit", after.transform, rate.OnSubbmitRate);
        Set(rate, "_taMain", rateFade, "_beforeRateWidget", before, "_afterRateWidget", after, "_normalColor", Color.white,
            "_rateColor", new Color(1f, 0.8f, 0f), "_starToggles", stars, "_firstRate", 10, "_rateTimer", 60,
            "_rateSubbmit", 200, "_rateNo", 130, "_rateNotNow", 25);

        // Debug panel (starts closed): seven inputs, reset and close
        Transform d = Obj("DebugPanel", ui).transform;
        // This Field is the helper below, not Host.Field; Host's "type NAME TEXT" sets an input's
        // value and calls Submit, which runs the callback added to onSubmit.
        Set(debug, "_fieldColumnsInput", Field("Columns", d, debug.OnCollumns), "_fieldRowsInput", Field("Rows", d, debug.OnRows),
            "_speedInitialInput", Field("SpeedInitial", d, debug.OnInitialSpeed),
            "_speedIncreaseStartInput", Field("SpeedIncreaseStart", d, debug.OnSpeedIncreaseStart),
            "_speedIncreseStepsInput", Field("SpeedIncreseSteps", d, debug.OnSpeedIncreseSteps),
            "_speedMaxInput", Field("SpeedMax", d, debug.OnSpeedMax),
            "_speedAdditionValueInput", Field("SpeedAdditionValue", d, debug.OnSpeedAdditionValue));
        Button("SettingsReset", d, debug.ResetToDefault);
        Button("SettingsClose", d, debug.OnCloseSettings);
        d.gameObject.SetActive(false);
    }

    #region helpers

    /// <summary>
    /// Sets serialized fields by name, private ones of base types included: name, value, name, value...
    /// </summary>
    public static void Set(object target, params object[] pairs)
    {
        // Arguments are read two at a time; an odd count makes pairs[i + 1] throw
        // IndexOutOfRangeException, and a name that is not a string fails the cast.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            FieldInfo field = null;
            // The search climbs base types because GetField with NonPublic does not return private
            // fields declared on a base class.
            for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
            {
                field = t.GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (field == null)
            {
                throw new MissingFieldException(target.GetType().Name, (string)pairs[i]);
            }
            // SetValue throws ArgumentException when the value's type does not fit the field, for
            // example a boxed int for a float field.
            field.SetValue(target, pairs[i + 1]);
        }
    }

    private static GameObject Obj(string name, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
        {
            // With a null parent the object stays at the scene root.
            o.transform.parent = parent;
        }
        return o;
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A tween that does not play yet (a tween plays while enabled)
    /// </summary>
    private static T Tween<T>(GameObject o) where T : UITweener
    {
        T tween = o.AddComponent<T>();
        // It is disabled right after being added; NGUI tweens play while enabled.
        tween.enabled = false;
        return tween;
    }

    private static UIPanel Panel(string name, Transform parent, float alpha)
    {
        UIPanel panel = Add<UIPanel>(name, parent);
        panel.alpha = alpha;
        return panel;
    }

    private static UILabel Label(string name, Transform parent)
    {
        UILabel label = Add<UILabel>(name, parent);
        // An empty text makes Describe show only a button's name and keeps Print from writing a
        // hint line.
        label.text = string.Empty;
        return label;
    }

    /// <summary>
    /// A widget at alpha from, with a TweenAlpha from -> to
    /// </summary>
    private static TweenAlpha Fader(string name, Transform parent, float from, float to)
    {
        UIWidget widget = Add<UIWidget>(name, parent);
        // The widget's alpha is set to the start value so it looks the same before the tween first
        // plays.
        widget.alpha = from;
        TweenAlpha tween = Tween<TweenAlpha>(widget.gameObject);
        tween.from = from;
        tween.to = to;
        return tween;
    }

    private static GameObject Button(string name, Transform parent, EventDelegate.Callback click)
    {
        UIButton button = Add<UIButton>(name, parent);
        // Returns the GameObject, which the scene passes on to fields that expect objects rather
        // than buttons.
        EventDelegate.Add(button.onClick, click);
        return button.gameObject;
    }

    private static UIInput Field(string name, Transform parent, EventDelegate.Callback submit)
    {
        UIInput input = Add<UIInput>(name, parent);
        EventDelegate.Add(input.onSubmit, submit);
        return input;
    }

    /// <summary>
    /// A UISprite with a UILabel on child 0
    /// </summary>
    private static GameObject BlockObject(string name, Transform parent)
    {
        GameObject o = Obj(name, parent);
        o.AddComponent<UISprite>();
        // The label is added before any other child, which keeps it at GetChild(0).
        Label("Number", o.transform);
        return o;
    }

    private static Color[] Colors(int count)
    {
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            // For count 4: i = 0 gives (0.25, 1, 0) and i = 3 gives (1, 0.25, 0); i % 3 / 2f
            // cycles blue through 0, 0.5, 1.
            colors[i] = new Color((i + 1f) / count, 1f - (float)i / count, i % 3 / 2f);
        }
        return colors;
    }

    private static Texture[] Textures(int count)
    {
        Texture[] textures = new Texture[count];
        for (int i = 0; i < count; i++)
        {
            // Each skin texture is a separate 1x1 Texture2D.
            textures[i] = new Texture2D(1, 1);
        }
        return textures;
    }

    private static AnimationCurve Linear()
    {
        // Two keys from (0, 0) to (1, 1), so each output equals its input between 0 and 1.
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }
    #endregion
}
