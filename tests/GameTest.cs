using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh scene and fresh PlayerPrefs, one frame after loading.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(2);
        Reload();
    }

    /// <summary>Loads the scene again, as a restart of the program does; PlayerPrefs stay.</summary>
    protected static void Reload()
    {
        Engine.Clear();
        Scene.Load();
        Engine.Step(Scene.Frame);
    }

    protected static StageManager Stage { get { return SingletonMonoBehaviour<StageManager>.Instance; } }
    protected static CPlayer Player { get { return Stage._player; } }
    protected static IngameUIController UI { get { return SingletonMonoBehaviour<IngameUIController>.Instance; } }
    protected static GameManager Game { get { return SingletonMonoBehaviour<GameManager>.Instance; } }
    protected static Camera MainCamera { get { return Camera.main; } }

    protected static string Text(string path) { return Scene.Get<UILabel>("UI Root/" + path).text; }
    protected static string Sprite(string path) { return Scene.Get<UISprite>("UI Root/" + path).spriteName; }
    protected static bool Shown(string path) { return Scene.Get("UI Root/" + path).activeInHierarchy; }
    protected static string JumpSprite { get { return Scene.Get<UISprite>("UI Root/CenterPanel/Good").enabled ? Sprite("CenterPanel/Good") : null; } }

    /// <summary>Start, the zoom, and the tutorial's tap when it shows: the ball is launched.</summary>
    protected static void StartRun()
    {
        Scene.Click("BottomPanel/Start");
        Scene.Wait(0.5f);
        if (UI._isTutorialOn)
        {
            Scene.Tap();
        }
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds = 15f)
    {
        for (float fs = 0f; fs < seconds && !condition(); fs += Scene.Frame)
        {
            Engine.Step(Scene.Frame);
        }
        return condition();
    }

    /// <summary>Moves the point the flying ball follows, then runs one frame.</summary>
    protected static void Fly(Vector3 position)
    {
        GameObject.Find("Position").transform.position = position;
        Engine.Step(Scene.Frame);
    }

    /// <summary>Steers the ball off the trampoline: it misses the landing and the run ends.</summary>
    protected static void MissLanding()
    {
        Player.ChangeLeftRight(LEFTRIGHT.RIGHT);
        Assert.True(WaitFor(() => GAME_STATUS.PLAY != Stage._gameStatus));
    }

    /// <summary>With no ad ready a missed landing ends the run; then the result popup has counted up.</summary>
    protected static void PlayToResult()
    {
        SingletonMonoBehaviour<AdsManager>.Instance._isReady = false;
        MissLanding();
        Scene.Wait(4f);
    }

    protected static T[] Active<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    protected static int Warnings()
    {
        return Active<CObject>().Count(o => "WARNING" == o.gameObject.name);
    }

    protected static CItem FindItem(POOL_NAME name)
    {
        for (int band = 0; band < 50; band++)
        {
            Scene.Get("Player").transform.position = new Vector3(0f, band * 40f - 20f, 0f);
            SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(DIRECTION.UP);
            CItem item = Active<CItem>().FirstOrDefault(i => name == i._poolName);
            if (null != item)
            {
                return item;
            }
        }
        return null;
    }
}
