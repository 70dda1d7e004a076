/*
 * Plays whole jobs of the game against the loaded scene: the lobby built from saved data, starting
 * and steering a run, bouncing, filling the bands, pickups, character effects, the continue and
 * result flows, pause, settings, confetti and the camera. Each fact drives the scene through
 * clicks, taps, timed waits and Reload, then asserts on label text, sprite names, visibility, and
 * the state held by Stage, Player, UI and Game. Reload inside a fact checks that what was saved
 * survives a fresh load, so the steps keep their order: change, save, reload, assert.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of the game, through the scene as the program loads it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartShowsTheLobbyFromTheSavedData()
    {
        Game._playData.SetBestDistance(1234);
        Game._playData.SetRating(true);
        // The values are saved and then reloaded, so the lobby is built from stored data rather
        // than from the values just set.
        Game.SavePlayInfo(null);
        // Music is switched off before the reload; the test expects the music button off, the
        // sound button still on and the Managers AudioSource muted.
        Game.isBgm = false;
        Reload();

        Assert.Equal(GAME_STATUS.LOBBY, Stage._gameStatus);
        Assert.Equal("v1.0.0", Text("BottomPanel/Version"));
        // 1234 is shown with a thousands separator as "1,234".
        Assert.Equal("Best : 1,234m", Text("TopPanel/BestDistance"));
        // The rating flag set above is expected to keep the Rate button hidden.
        Assert.False(Shown("TopPanel/Rate"));
        Assert.Equal("musicBtnOff", Sprite("Pause/popup/music"));
        Assert.Equal("soundBtn", Sprite("Pause/popup/sound"));
        Assert.True(Scene.Get<AudioSource>("Managers").mute);
        // The lobby shows Ranking and Achieve but not Pause, which belongs to the run.
        Assert.True(Shown("TopPanel/Ranking") && Shown("TopPanel/Achieve") && !Shown("TopPanel/Pause"));
        Assert.True(Shown("BottomPanel"));
    }

    [Fact]
    public void StartZoomsInAndTheFirstTapClosesTheTutorial()
    {
        Assert.True(Scene.Click("BottomPanel/Start"));
        // Start swaps the bottom panel for the run's top panel labels at once; the zoom and the
        // status change take the next half second.
        Assert.False(Shown("BottomPanel"));
        Assert.True(Shown("TopPanel/Distance") && Shown("TopPanel/Gold") && Shown("TopPanel/Pause"));
        Scene.Wait(0.5f);
        // After 0.5 seconds the camera has zoomed in to orthographic size 8, the tutorial is up
        // and the ball waits in PREPARE.
        Assert.Equal(8f, MainCamera.orthographicSize);
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);
        Assert.True(Scene.Get("Uieffect/tutorial").activeSelf);
        Assert.Equal(DIRECTION.PREPARE, Player._direction);

        // The first tap both closes the tutorial and launches the ball upward.
        Scene.Tap();
        Assert.False(Scene.Get("Uieffect/tutorial").activeSelf);
        Assert.Equal(DIRECTION.UP, Player._direction);

        // After a reload the tutorial stays off and the ball goes straight UP, so the tutorial
        // having been seen is kept across loads.
        Reload();
        Scene.Click("BottomPanel/Start");
        Scene.Wait(0.5f);
        Assert.False(UI._isTutorialOn);
        Assert.Equal(DIRECTION.UP, Player._direction);

        Reload();
        // SpaceStart is a second way into a run, checked by the same panel swap plus the best
        // distance label.
        UI.SpaceStart();
        Assert.False(Shown("BottomPanel"));
        Assert.True(Shown("TopPanel/Distance") && Shown("TopPanel/BestDistance") && Shown("TopPanel/Gold"));
    }

    [Fact]
    public void BallClimbsFallsAndBouncesGraded()
    {
        StartRun();
        Scene.Wait(1f);
        float y = Player._transform.position.y;
        // One second of climbing takes the ball above 20 units.
        Assert.True(y > 20f);
        // While the run is setting a record, the distance label equals the best label without its
        // "Best : " prefix.
        Assert.Equal(Text("TopPanel/Distance"), Text("TopPanel/BestDistance").Replace("Best : ", ""));
        Assert.True(Scene.Get("CameraMove").transform.position.y > 0f);
        // The camera rig follows upward and zooms out past the size 8 it started the run at.
        Assert.True(MainCamera.orthographicSize > 8f);

        Assert.True(WaitFor(() => DIRECTION.DOWN == Player._direction));
        Assert.True(WaitFor(() => null != JumpSprite));
        // A landing with no steering is graded PERFECT and bounces the ball up again without
        // leaving PLAY.
        Assert.Equal("PERFECT", JumpSprite);
        Assert.Equal(DIRECTION.UP, Player._direction);
        Assert.Equal("Best : " + Stage._currentBestDistance + "m", Text("TopPanel/BestDistance"));
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);
    }

    [Fact]
    public void TapsSteerAndTheScreenEdgeStopsTheBall()
    {
        StartRun();
        float x = Player._transform.position.x;
        // The first tap sets a sideways drift of more than one unit within 0.2 seconds.
        Scene.Tap();
        Scene.Wait(0.2f);
        float drift = Player._transform.position.x - x;
        Assert.True(System.Math.Abs(drift) > 1f);
        Scene.Tap();
        Scene.Wait(0.4f);
        // The second tap turns the ball back, so after 0.4 seconds its offset from the start has
        // the opposite sign to the first drift and the product is negative.
        Assert.True((Player._transform.position.x - x) * drift < 0f);

        Player.ChangeLeftRight(LEFTRIGHT.LEFT);
        Scene.Wait(1.5f);
        // Held LEFT for 1.5 seconds, the ball stops at the screen edge, 0.02 of the viewport
        // width, compared to two decimals.
        Assert.Equal(0.02f, MainCamera.WorldToViewportPoint(Player._transform.position).x, 2);
        Scene.Tap();
        x = Player._transform.position.x;
        Scene.Wait(0.1f);
        // A tap at the edge sends it right again.
        Assert.True(Player._transform.position.x > x);
    }

    [Fact]
    public void ModulesFillTheBandsAsTheBallPasses()
    {
        StartRun();
        Assert.True(WaitFor(() => DIRECTION.DOWN == Player._direction));
        CCoin[] coins = Active<CCoin>();
        // By the first fall the first band, heights 0 to 40, holds five coins and a single bird,
        // with no warning yet.
        Assert.Equal(5, coins.Length);
        Assert.All(coins, c => Assert.InRange(c._transform.position.y, 0f, 40f));
        Assert.Single(Active<CBird>());
        Assert.Equal(0, Warnings());

        Assert.True(WaitFor(() => Player._transform.position.y > 80f));
        // Passing height 80 fills the next band, 80 to 120, with one bird of its own and raises
        // one warning.
        CBird bird = Active<CBird>().Single(b => b._transform.position.y >= 80f);
        Assert.InRange(bird._transform.position.y, 80f, 120f);
        Assert.Equal(1, Warnings());
    }

    [Fact]
    public void CoinsCountBirdsEndTheRunCloudsAndItemsAreTaken()
    {
        // The fact starts with no run; touching the magnet takes it within a single frame.
        CItem magnet = FindItem(POOL_NAME.MAGNETIC);
        Scene.Get("Player").transform.position = magnet._transform.position;
        Engine.Step(Scene.Frame);
        Assert.False(magnet.gameObject.activeSelf);
        CCoin coin = Active<CCoin>().First();
        // With the magnet taken, a coin 1.8 units away is pulled in and eaten within 0.1 seconds;
        // the gold label reads 1 and the gold icon and coin particles play.
        Scene.Get("Player").transform.position = coin._transform.position + new Vector3(1.8f, 0f, 0f);
        Scene.Wait(0.1f);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal("1", Text("TopPanel/Gold"));
        Assert.True(Scene.Get<Animation>("UI Root/TopPanel/Gold/Icon").isPlaying);
        Assert.True(GameObject.Find("COINPARTICLE").GetComponent<ParticleSystem>().isPlaying);

        // A CLOUD-tagged object is also taken on contact within one frame.
        CObject cloud = Active<CObject>().First(o => "CLOUD" == o.tag);
        Scene.Get("Player").transform.position = cloud._transform.position;
        Engine.Step(Scene.Frame);
        Assert.False(cloud.gameObject.activeSelf);

        StartRun();
        // Flying into a bird during a fresh run ends play in CONTINUE with feather particles.
        Fly(Active<CBird>().First()._transform.position);
        Assert.Equal(GAME_STATUS.CONTINUE, Stage._gameStatus);
        Assert.True(GameObject.Find("HIT/Feather").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void CharacterEffectsChangeThePlayer()
    {
        Player.Init(new PLAYER_PROPERTY { _effectKind = EFFECT_KIND.TRAMPOLINE_SIZE, _effectValue = 1.5f });
        // TRAMPOLINE_SIZE scales the trampoline's x to the effect value, 1.5.
        Assert.Equal(1.5f, Scene.Get("Trampoline").transform.localScale.x);
        Player.Init(new PLAYER_PROPERTY { _effectKind = EFFECT_KIND.COIN, _effectValue = 20f });
        // Init with another kind returns the trampoline to 1, so each Init replaces the previous
        // effect.
        Assert.Equal(1f, Scene.Get("Trampoline").transform.localScale.x);
        // COIN 20 gives a coin multiplier of 1 + 20 / 100 = 1.2, compared to four decimals.
        Assert.Equal(1.2f, Player._coinPercent, 4);

        Player.Init(new PLAYER_PROPERTY { _effectKind = EFFECT_KIND.SHIELD, _effectValue = 3f });
        Scene.Get("Player").transform.position = FindItem(POOL_NAME.SHIELD)._transform.position;
        // With the SHIELD effect the picked-up shield is still up after 7.5 seconds and off after
        // 8.5.
        Scene.Wait(7.5f);
        Shield shield = Scene.Get("Player").transform.FindChild("Shield").GetComponent<Shield>();
        Assert.True(shield._isActive);
        Scene.Wait(1f);
        Assert.False(shield._isActive);

        Player.Init(new PLAYER_PROPERTY { _effectKind = EFFECT_KIND.MAG_RANGE, _effectValue = 4f });
        Scene.Get("Player").transform.position = FindItem(POOL_NAME.MAGNETIC)._transform.position;
        Engine.Step(Scene.Frame);
        CCoin coin = Active<CCoin>().First();
        // MAG_RANGE 4 lets the magnet reach a coin 3.5 units away, farther than the 1.8 units used
        // in the earlier fact.
        Scene.Get("Player").transform.position = coin._transform.position + new Vector3(3.5f, 0f, 0f);
        Scene.Wait(0.2f);
        Assert.False(coin.gameObject.activeSelf);

        Reload();
        Player.Init(new PLAYER_PROPERTY { _effectKind = EFFECT_KIND.TRAMPOLINE_SIZE, _effectValue = 1.5f });
        StartRun();
        Assert.True(WaitFor(() => DIRECTION.DOWN == Player._direction && Player._transform.position.y < 3f));
        // With the wider trampoline a landing at x 2.5 still bounces and play continues, while
        // RuleTests expects 2.5 to miss at the default width.
        Fly(new Vector3(2.5f, Player._transform.position.y, 0f));
        Assert.True(WaitFor(() => DIRECTION.UP == Player._direction, 2f));
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);
    }

    [Fact]
    public void AMissShakesOffersOneContinueAndAWatchedAdResumes()
    {
        StartRun();
        MissLanding();
        // A missed landing moves to CONTINUE, plays dust particles and shakes the camera off its x
        // rest position.
        Assert.Equal(GAME_STATUS.CONTINUE, Stage._gameStatus);
        Assert.True(GameObject.Find("HIT/Dust").GetComponent<ParticleSystem>().isPlaying);
        Assert.NotEqual(0f, Scene.Get("CameraMove/Main Camera").transform.localPosition.x);
        // The continue popup is hidden at first and clickable after 1.1 seconds.
        Assert.False(Shown("ContinuePanel/Popup"));
        Scene.Wait(1.1f);
        Assert.True(Scene.Click("ContinuePanel/Popup/Continue"));
        Assert.False(Shown("ContinuePanel/Popup"));
        // Continue shows a countdown from 3 and hides the popup.
        Assert.Equal("3", Text("ContinuePanel/CountLabel"));
        Scene.Wait(2.9f);
        // At 2.9 seconds the ball is still stopped; by 3.1 seconds it has bounced up graded GOOD.
        Assert.Equal(DIRECTION.STOP, Player._direction);
        Scene.Wait(0.2f);
        Assert.Equal(DIRECTION.UP, Player._direction);
        Assert.Equal("GOOD", JumpSprite);

        Assert.True(WaitFor(() => GAME_STATUS.PLAY != Stage._gameStatus));
        // The next miss goes straight to RESULT, so a run gets only one continue.
        Assert.Equal(GAME_STATUS.RESULT, Stage._gameStatus);
    }

    [Fact]
    public void TheResultCountsUpSavesAndRewardsANewBest()
    {
        // COIN 50 makes the multiplier 1.5, so the 3 coins counted become 4.5, which the result
        // shows as 5.
        Player.Init(new PLAYER_PROPERTY { _effectKind = EFFECT_KIND.COIN, _effectValue = 50f });
        // With no ad ready the miss skips CONTINUE and goes straight to RESULT.
        SingletonMonoBehaviour<AdsManager>.Instance._isReady = false;
        StartRun();
        Stage.CoinCount(3);
        MissLanding();
        Assert.Equal(GAME_STATUS.RESULT, Stage._gameStatus);
        Scene.Wait(2.3f);
        Assert.True(Shown("Results/popup"));
        Assert.True(Scene.Click("Results/popup/Play"));
        // Play clicked while the result is still counting up does not leave RESULT.
        Assert.Equal(GAME_STATUS.RESULT, Stage._gameStatus);
        Scene.Wait(1f);

        long best = Stage._currentBestDistance;
        // The run sets a new best, so the score and best labels match and the New sprite, social
        // best score, confetti and achievement slot 4 all take the best distance.
        Assert.Equal(best + "m", Text("Results/popup/ScoreValue"));
        Assert.Equal(best + "m", Text("Results/popup/Best/Value"));
        Assert.Equal("5", Text("Results/popup/myGold"));
        Assert.Equal("5", Text("Results/popup/myWallet"));
        Assert.True(Scene.Get<UISprite>("UI Root/Results/popup/Best/New").enabled);
        Assert.Equal(best, SingletonMonoBehaviour<SocialManager>.Instance._bestScore);
        Assert.True(Shown("CapsulePanel/PaperParticle"));
        Assert.Equal((int)best, Game._playData._achieve[4]);

        Reload();
        // After a reload the coins and best distance have been kept.
        Assert.Equal(5, Game._playData._coin);
        Assert.Equal(best, Game._playData._bestDistance);
    }

    [Fact]
    public void DoubleCoinsGrantsTheRewardAgainOnce()
    {
        StartRun();
        Stage.CoinCount(4);
        MissLanding();
        Scene.Wait(1.1f);
        // End in the continue popup goes to the result instead of watching an ad.
        Scene.Click("ContinuePanel/Popup/End");
        Scene.Wait(4f);
        Assert.Equal("greenBtn", Sprite("Results/popup/myGold/X2"));
        // The doubling button is offered in green with the run's 4 coins as its reward.
        Assert.Equal("4", Text("Results/popup/myGold/X2/CoinIcon/Label"));

        Assert.True(Scene.Click("Results/popup/myGold/X2"));
        // One click grants the 4 again, so data and labels go from 4 to 8.
        Assert.Equal(8, Game._playData._coin);
        Assert.Equal("8", Text("Results/popup/myGold"));
        Assert.Equal("8", Text("Results/popup/myWallet"));
        // The button then turns gray, reads NoAds, and a second click leaves the coins at 8.
        Assert.Equal("grayBtn", Sprite("Results/popup/myGold/X2"));
        Assert.Equal("NoAds", Text("Results/popup/myGold/X2/CoinIcon/Label"));
        Scene.Click("Results/popup/myGold/X2");
        Assert.Equal(8, Game._playData._coin);
    }

    [Fact]
    public void PlayRetriesAndHomeReturnsToTheLobby()
    {
        StartRun();
        PlayToResult();
        Assert.True(Scene.Click("Results/popup/Play"));
        // Play on the result restarts at once: PLAY, ball going UP, gold reset to 0 and the camera
        // at 8.
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);
        Assert.Equal(DIRECTION.UP, Player._direction);
        Assert.Equal("0", Text("TopPanel/Gold"));
        Assert.Equal(8f, MainCamera.orthographicSize);

        PlayToResult();
        Assert.True(Scene.Click("Results/popup/Home"));
        // Home returns to the lobby with Rate shown, because this fact never set the rating, and
        // an ad popup.
        Assert.Equal(GAME_STATUS.LOBBY, Stage._gameStatus);
        Assert.True(Shown("BottomPanel") && Shown("TopPanel/Rate") && !Shown("TopPanel/Distance"));
        Assert.True(Shown("AdsPopup/popup"));
        Scene.Wait(0.5f);
        // The lobby zooms back out to size 10 over 0.5 seconds.
        Assert.Equal(10f, MainCamera.orthographicSize);

        StartRun();
        PlayToResult();
        Assert.True(Scene.Click("Results/popup/Capsule/capsuleBtn"));
        // The capsule button also leaves for the lobby but opens the character popup.
        Assert.Equal(GAME_STATUS.LOBBY, Stage._gameStatus);
        Assert.True(Shown("Character/popup"));
    }

    [Fact]
    public void PauseStopsTimeAndContinueBackOrHomeLeaveIt()
    {
        StartRun();
        Assert.True(Scene.Click("TopPanel/Pause"));
        Assert.Equal(GAME_STATUS.PAUSE, Stage._gameStatus);
        Assert.True(Shown("Pause/popup"));
        float y = Player._transform.position.y;
        Scene.Wait(1f);
        // While paused, one second of waiting leaves the ball's height unchanged.
        Assert.Equal(y, Player._transform.position.y);

        Assert.True(Scene.Click("Pause/popup/Continue"));
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);
        // Continue restores PLAY with a time scale of 1, and the ball climbs again.
        Assert.Equal(1f, Time.timeScale);
        Scene.Wait(0.1f);
        Assert.True(Player._transform.position.y > y);

        Scene.Click("TopPanel/Pause");
        // The back key closes the pause popup and resumes PLAY like Continue.
        Scene.Back();
        Assert.False(Shown("Pause/popup"));
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);

        Scene.Click("TopPanel/Pause");
        Assert.True(Scene.Click("Pause/popup/Home"));
        Assert.Equal(GAME_STATUS.LOBBY, Stage._gameStatus);
        // Home from pause also resets the time scale to 1 while returning to the lobby.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("BottomPanel"));
        Assert.False(Shown("Pause/popup"));
    }

    [Fact]
    public void SettingsAreSwitchedAndSaved()
    {
        StartRun();
        Scene.Click("TopPanel/Pause");
        // Each click toggles its setting from on to off; both clicks report success.
        Assert.True(Scene.Click("Pause/popup/music"));
        Assert.True(Scene.Click("Pause/popup/sound"));
        Assert.Equal("musicBtnOff", Sprite("Pause/popup/music"));
        Assert.Equal("soundBtnOff", Sprite("Pause/popup/sound"));
        Assert.True(Scene.Get<AudioSource>("Managers").mute);

        Reload();
        // Both settings stay off after a reload.
        Assert.Equal("musicBtnOff", Sprite("Pause/popup/music"));
        Assert.Equal("soundBtnOff", Sprite("Pause/popup/sound"));
        // Rate hides itself when clicked and stays hidden after the next reload.
        Assert.True(Scene.Click("TopPanel/Rate"));
        Assert.False(Shown("TopPanel/Rate"));
        Assert.True(Scene.Click("TopPanel/Facebook"));
        Assert.True(UI._isFacebookClick);

        Reload();
        Assert.False(Shown("TopPanel/Rate"));
    }

    [Fact]
    public void ConfettiStopsAndRestarts()
    {
        StartRun();
        PlayToResult();
        Assert.True(Shown("CapsulePanel/PaperParticle"));
        // Stop and restart toggle the confetti shown after a best; leaving for home hides it
        // within 0.1 seconds.
        UI.StopBestEffect();
        Assert.False(Shown("CapsulePanel/PaperParticle"));
        UI.RestartBestEffect();
        Assert.True(Shown("CapsulePanel/PaperParticle"));
        Scene.Click("Results/popup/Home");
        Scene.Wait(0.1f);
        Assert.False(Shown("CapsulePanel/PaperParticle"));
    }

    [Fact]
    public void LobbyLookFollowsTheCalls()
    {
        StartRun();
        // GameOver called directly gives the lobby look, with lobby buttons shown and run labels
        // hidden.
        UI.GameOver();
        Assert.True(Shown("BottomPanel") && Shown("TopPanel/Facebook") && Shown("TopPanel/Rate"));
        Assert.False(Shown("TopPanel/Distance") || Shown("TopPanel/Gold"));
        // SwitchSettingPause(false) shows Pause and hides Ranking.
        UI.SwitchSettingPause(false);
        Assert.True(Shown("TopPanel/Pause") && !Shown("TopPanel/Ranking"));
        // The coin label uses a thousands separator: 1234 becomes "1,234".
        UI.SetCoinLabel(1234);
        Assert.Equal("1,234", Text("TopPanel/Gold"));
        Game._playData.SetCoin(77);
        // RefreshCoin reads the wallet from the play data, here 77.
        UI.RefreshCoin();
        Assert.Equal("77", Text("Results/popup/myWallet"));
    }

    [Fact]
    public void CameraShakesZoomsAndResets()
    {
        CameraMove cameraMove = Stage._cameraMove;
        Transform mainCamera = Scene.Get("CameraMove/Main Camera").transform;
        cameraMove.MainCameraShaking(0.5f, 1f, 1f, true);
        // A 5-second shake requested after the first one still leaves the camera at rest, x 0 and
        // z -10, after 0.6 seconds.
        cameraMove.MainCameraShaking(5f, 1f, 1f);
        Scene.Wait(0.6f);
        Assert.Equal(0f, mainCamera.localPosition.x);
        Assert.Equal(-10f, mainCamera.localPosition.z);

        // GetWidthRandom reads 3 before Reset(false) and 2 after it, and Reset(false) also sets
        // size 8 at once.
        Assert.Equal(3, cameraMove.GetWidthRandom());
        cameraMove.Reset(false);
        Assert.Equal(8f, MainCamera.orthographicSize);
        Assert.Equal(2, cameraMove.GetWidthRandom());
        // Reset(true) eases the camera to size 10 over 0.5 seconds instead.
        cameraMove.Reset(true);
        Scene.Wait(0.5f);
        Assert.Equal(10f, MainCamera.orthographicSize);

        StartRun();
        cameraMove.SetCameraSize(12f);
        Assert.Equal(12f, MainCamera.orthographicSize);
        // After GameOverReal, SetCameraSize is ignored and the size stays at 12.
        Player.GameOverReal();
        cameraMove.SetCameraSize(20f);
        Assert.Equal(12f, MainCamera.orthographicSize);
    }
}
