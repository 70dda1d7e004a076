// The scene, built as the engine would load it: the engine's part, not the game's. The example
// and the tests load it, then play it with the same helpers.
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Each Click, Tap and Back steps one frame of this length, a sixtieth of a second.
    /// </summary>
    public const float Frame = 1f / 60f;
    /// <summary>
    /// Keeps a trailing slash so it prefixes child paths; Load trims it to name the popup itself.
    /// </summary>
    private const string Result = "UI Root/Results/popup/";

    /// <summary>
    /// Every object by its full path, hidden ones included, so Get reaches what GameObject.Find
    /// would miss.
    /// </summary>
    private static Dictionary<string, GameObject> _objects;

    /// <summary>Builds the scene's objects; objects that an Awake looks up come first.</summary>
    public static void Load()
    {
        // Each Load starts a new dictionary, so Get and Click see only the objects of the latest
        // Load.
        _objects = new Dictionary<string, GameObject>();

        GameObject managers = Make("Managers");
        managers.AddComponent<GameManager>();
        // The AudioSource is added before SoundManager, whose Awake takes it with GetComponent for
        // the music.
        managers.AddComponent<AudioSource>();
        managers.AddComponent<SoundManager>();
        managers.AddComponent<MessagePopupManager>();
        managers.AddComponent<ObjectPool>();
        managers.AddComponent<ModuleManager>();
        managers.AddComponent<TouchManager>();
        managers.AddComponent<StageManager>();
        managers.AddComponent<AdsManager>();
        managers.AddComponent<AdmobManager>();
        managers.AddComponent<SocialManager>();

        GameObject mainCamera = Make("CameraMove/Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera, as StageManager.Start and
        // CObject.LateUpdate need.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        mainCamera.AddComponent<Camera>().orthographicSize = 10f;
        // The "CameraMove" parent was already made with the camera, so CameraMove goes on that
        // same object.
        Add<CameraMove>("CameraMove");

        Make("Trampoline/Left").transform.localPosition = new Vector3(-1.8f, 0f, 0f);
        Make("Trampoline/Right").transform.localPosition = new Vector3(1.8f, 0f, 0f);

        GameObject player = Make("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CircleCollider2D>();
        player.AddComponent<TrailRenderer>();
        player.AddComponent<AudioSource>();
        Add<Magnetic>("Player/Magnetic");
        Make("Player/Foot").transform.localPosition = new Vector3(0f, -0.5f, 0f);
        // Make returns the Foot made on the line above, so _foot is the object placed half a unit
        // below the ball.
        player.AddComponent<CPlayer>()._foot = Make("Player/Foot").transform;

        Make("Uieffect/tutorial");

        GameObject ui = Make("UI Root");
        ui.AddComponent<UIRoot>();
        ui.AddComponent<IngameUIController>();
        Add<Camera>("UI Root/Camera").orthographicSize = 1f;
        Button("UI Root/BottomPanel/Start", ui, "ClickStart");
        Add<UILabel>("UI Root/BottomPanel/Version");
        Add<UISprite>("UI Root/TopPanel/Logo");
        Button("UI Root/TopPanel/Facebook", ui, "ClickFacebookPage");
        Button("UI Root/TopPanel/Rate", ui, "ClickRating");
        Add<UILabel>("UI Root/TopPanel/BestDistance");
        Add<UILabel>("UI Root/TopPanel/Distance");
        Add<UILabel>("UI Root/TopPanel/Gold");
        Add<Animation>("UI Root/TopPanel/Gold/Icon");
        Make("UI Root/TopPanel/Ranking");
        Make("UI Root/TopPanel/Achieve");
        // This button targets the managers object, where StageManager has ClickPause(string).
        Button("UI Root/TopPanel/Pause", managers, "ClickPause");
        Button("UI Root/ContinuePanel/Popup/Continue", ui, "ClickContinue");
        Button("UI Root/ContinuePanel/Popup/End", ui, "ClickContinueEnd");
        Add<UILabel>("UI Root/ContinuePanel/CountLabel");
        Make("UI Root/ContinuePanel/CountBack");
        Add<UISprite>(Result + "Best/New");
        Add<UILabel>(Result + "Best/Value");
        Add<UILabel>(Result + "myWallet");
        Add<UILabel>(Result + "myGold");
        Make(Result + "myGold/2xBtn");
        Add<UISprite>(Result + "myGold/X2");
        Add<Animation>(Result + "myGold/X2");
        // X2 gets a sprite, an animation and a button; each Add on the same path adds to the one
        // object.
        Button(Result + "myGold/X2", ui, "ClickDoubleBtn");
        Add<UILabel>(Result + "myGold/X2/CoinIcon/Label");
        Button(Result + "Capsule/capsuleBtn", ui, "ClickHomeToUICapsule");
        // Share has no target or method to call.
        Button(Result + "Share", null, null);
        Add<UILabel>(Result + "ScoreValue");
        // The parameter "0" is GAME_STATUS.PLAY's value.
        Button(Result + "Play", ui, "ReTry", "0");
        Button(Result + "Home", ui, "ClickHome");
        Add<UISprite>("UI Root/CenterPanel/Good");
        Add<Animation>("UI Root/CenterPanel/Good");
        Make("UI Root/WarningPanel").transform.localPosition = new Vector3(0f, 0.9f, 0f);
        Add<UISprite>("UI Root/Pause/popup/music");
        Button("UI Root/Pause/popup/music", ui, "ClickBgm");
        Add<UISprite>("UI Root/Pause/popup/sound");
        Button("UI Root/Pause/popup/sound", ui, "ClickEffect");
        Button("UI Root/Pause/popup/Continue", ui, "ClickContinuePause");
        Button("UI Root/Pause/popup/Home", ui, "ClickPauseHome");
        Make("UI Root/BigCoin");
        // Add returns the new component, so the particle system on PaperParticle is handed
        // straight to UICapsule.
        Add<UICapsule>("UI Root/CapsulePanel")._paperParticle = Add<ParticleSystem>("UI Root/CapsulePanel/PaperParticle");
        Add<UIReview>("UI Root/Review")._panel = Make("UI Root/Review/popup");
        Add<UIAdsPopup>("UI Root/AdsPopup")._panel = Make("UI Root/AdsPopup/popup");
        Add<UICharacter>("UI Root/Character")._panel = Make("UI Root/Character/popup");

        // These are hidden only after every object is built; Get still finds them through the
        // dictionary, and Screen reports them as closed.
        foreach (string path in new[] { "UI Root/ContinuePanel/Popup", Result.TrimEnd('/'), "UI Root/Pause/popup", "UI Root/CapsulePanel/PaperParticle",
            "UI Root/Review/popup", "UI Root/AdsPopup/popup", "UI Root/Character/popup" })
        {
            _objects[path].SetActive(false);
        }
    }

    /// <summary>An object of the scene by its full path, hidden or not.</summary>
    public static GameObject Get(string path)
    {
        // A path that was never made throws KeyNotFoundException.
        return _objects[path];
    }

    public static T Get<T>(string path) where T : Component
    {
        return _objects[path].GetComponent<T>();
    }

    /// <summary>NGUI's OnClick on a shown button under the UI root, then one frame; false when it is hidden.</summary>
    public static bool Click(string path)
    {
        // GameObject.Find finds only active objects, so a button under a hidden popup returns null
        // and no click is sent.
        GameObject button = GameObject.Find("UI Root/" + path);
        if (null == button)
        {
            return false;
        }
        // SendMessage calls OnClick on each component of the button object, then a frame lets the
        // result take effect.
        button.SendMessage("OnClick");
        Engine.Step(Frame);
        return true;
    }

    public static void Tap()
    {
        Input.Touch();
        Engine.Step(Frame);
    }

    public static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Step(Frame);
    }

    public static void Wait(float seconds)
    {
        // The frame count is seconds over Frame, rounded: "wait 1.5" steps 90 frames, while 0.005
        // or less, or a negative time, steps none.
        for (int i = 0; i < System.Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }

    /// <summary>
    /// Makes any missing parents first, so "UI Root/TopPanel/Gold/Icon" also creates and registers
    /// "UI Root", "UI Root/TopPanel" and "UI Root/TopPanel/Gold"; the object is named after the
    /// last segment.
    /// </summary>
    private static GameObject Make(string path)
    {
        GameObject go;
        if (!_objects.TryGetValue(path, out go))
        {
            int slash = path.LastIndexOf('/');
            go = new GameObject(path.Substring(slash + 1));
            // A path with no slash gives -1 and stays at the top level, with no parent.
            if (slash > 0)
            {
                go.transform.parent = Make(path.Substring(0, slash)).transform;
            }
            _objects.Add(path, go);
        }
        return go;
    }

    /// <summary>
    /// A new component is added on every call, even when the object already exists.
    /// </summary>
    private static T Add<T>(string path) where T : Component, new()
    {
        return Make(path).AddComponent<T>();
    }

    private static void Button(string path, GameObject target, string method, string param = null)
    {
        // The button keeps its target, method and parameter; a null target or method is kept as it
        // is.
        UIButtonClick click = Add<UIButtonClick>(path);
        click._target = target;
        click._method = method;
        click._param = param;
    }
}
