/*
 * Checks the rules the jobs rest on: how the landing spot grades a bounce, when the camera stops,
 * how birds and a shield interact, the ways a run ends without a continue, when the best is kept,
 * when the review popup opens, and how bands refill and warnings clear.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// The grade is not symmetric about x 0: 0.1 is PERFECT but -0.1 only EXCELLENT; a null grade
    /// means a miss, which ends play in CONTINUE.
    /// </summary>
    [Theory]
    [InlineData(0.1f, "PERFECT")]
    [InlineData(-0.1f, "EXCELLENT")]
    [InlineData(0.5f, "EXCELLENT")]
    [InlineData(1.2f, "GOOD")]
    [InlineData(2.5f, null)]
    public void TheLandingSpotGradesTheBounce(float x, string grade)
    {
        StartRun();
        // The ball is moved to x only once it is falling below height 3.
        Assert.True(WaitFor(() => DIRECTION.DOWN == Player._direction && Player._transform.position.y < 3f));
        Fly(new Vector3(x, Player._transform.position.y, 0f));
        // This wait is not asserted, because a miss shows no sprite; the 2-second limit ends it in
        // either case.
        WaitFor(() => null != JumpSprite || GAME_STATUS.PLAY != Stage._gameStatus, 2f);
        Assert.Equal(grade, JumpSprite);
        Assert.Equal(null == grade ? GAME_STATUS.CONTINUE : GAME_STATUS.PLAY, Stage._gameStatus);
    }

    [Fact]
    public void TheCameraStopsWhenTheBallCoastsOrDiesAndStaysAboveGround()
    {
        StartRun();
        Transform cameraMove = Scene.Get("CameraMove").transform;
        // While the ball coasts without camera movement, the rig's height stays fixed.
        Assert.True(WaitFor(() => !Player._isCameraMove));
        float y = cameraMove.position.y;
        Scene.Wait(0.1f);
        Assert.Equal(y, cameraMove.position.y);

        Assert.True(WaitFor(() => null != JumpSprite));
        // After the landing the rig is back at height 0.
        Assert.Equal(0f, cameraMove.position.y);

        Scene.Wait(0.5f);
        // After GameOverReal the rig no longer moves.
        Player.GameOverReal();
        y = cameraMove.position.y;
        Scene.Wait(0.2f);
        Assert.Equal(y, cameraMove.position.y);
    }

    [Fact]
    public void ABirdHitsOnceEachWayAndAShieldTakesOneHit()
    {
        StartRun();
        // A 5-second shield is raised and the band is filled upward before flying into a bird.
        Scene.Get("Player").transform.FindChild("Shield").GetComponent<Shield>().SetActive(5f);
        SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(DIRECTION.UP);
        CBird bird = Active<CBird>().First();
        Vector3 birdPos = bird._transform.position;
        Fly(birdPos);
        // The upward hit is marked on the bird, and the shield keeps play going.
        Assert.True(bird._upCollision);
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);
        Fly(birdPos + new Vector3(3f, 0f, 0f));
        // Leaving and re-entering while still going up does not hit again.
        Fly(birdPos);
        Assert.Equal(GAME_STATUS.PLAY, Stage._gameStatus);

        Player.SetDirection(DIRECTION.DOWN);
        Fly(birdPos + new Vector3(3f, 0f, 0f));
        Fly(birdPos);
        // Going DOWN, the same bird hits once more and, with the shield spent, play moves to
        // CONTINUE.
        Assert.Equal(GAME_STATUS.CONTINUE, Stage._gameStatus);
    }

    [Fact]
    public void NoReadyAdAFailedAdOrTheBackKeyEndTheRun()
    {
        SingletonMonoBehaviour<AdsManager>.Instance._isReady = false;
        StartRun();
        MissLanding();
        Assert.Equal(GAME_STATUS.RESULT, Stage._gameStatus);

        Reload();
        // An ad that does not finish ends the run in RESULT and closes the popup.
        SingletonMonoBehaviour<AdsManager>.Instance._isFinished = false;
        StartRun();
        MissLanding();
        Scene.Wait(1.1f);
        Assert.True(Scene.Click("ContinuePanel/Popup/Continue"));
        Assert.Equal(GAME_STATUS.RESULT, Stage._gameStatus);
        Assert.False(Shown("ContinuePanel/Popup"));

        Reload();
        StartRun();
        MissLanding();
        Scene.Wait(1.1f);
        // The back key at the continue popup also ends the run in RESULT.
        Scene.Back();
        Assert.Equal(GAME_STATUS.RESULT, Stage._gameStatus);
        Assert.False(Shown("ContinuePanel/Popup"));
    }

    [Fact]
    public void TheBestIsSavedOnlyWhenHigher()
    {
        Game._playData.SetBestDistance(1000);
        Game.SavePlayInfo(null);
        Reload();
        StartRun();
        PlayToResult();
        // A run that does not beat the saved 1000 leaves it unchanged, with no New sprite, no
        // social score and no confetti.
        Assert.Equal(1000, Game._playData._bestDistance);
        Assert.Equal("1,000m", Text("Results/popup/Best/Value"));
        Assert.False(Scene.Get<UISprite>("UI Root/Results/popup/Best/New").enabled);
        Assert.Equal(0, SingletonMonoBehaviour<SocialManager>.Instance._bestScore);
        Assert.False(Shown("CapsulePanel/PaperParticle"));
    }

    [Fact]
    public void TheReviewOpensAfterFiveRuns()
    {
        // Starting the counter at 3 means the popup stays shut after the first result and opens
        // after the second, resetting the counter to 0.
        Game._reviewCount = 3;
        StartRun();
        PlayToResult();
        Assert.False(Shown("Review/popup"));

        Scene.Click("Results/popup/Play");
        PlayToResult();
        Assert.True(Shown("Review/popup"));
        Assert.Equal(0, Game._reviewCount);
    }

    [Fact]
    public void EatenItemsStayGoneAndWarningsClearAtGameOver()
    {
        ModuleManager modules = SingletonMonoBehaviour<ModuleManager>.Instance;
        StartRun();
        modules.CheckModule(DIRECTION.UP);
        // Filling one band raises one warning.
        Assert.Equal(1, Warnings());
        Active<CCoin>().First().Eat();
        // The band again in each of the three modules, each without the eaten coin.
        modules.CheckModule(DIRECTION.UP);
        modules.CheckModule(DIRECTION.UP);
        modules.CheckModule(DIRECTION.UP);
        // The refilled bands hold 12 coins and 3 warnings.
        Assert.Equal(12, Active<CCoin>().Length);
        Assert.Equal(3, Warnings());

        Player.GameOverReal();
        // GameOverReal clears every warning.
        Assert.Equal(0, Warnings());
        Scene.Wait(4f);
        Scene.Click("Results/popup/Play");
        Assert.Empty(Active<CCoin>());
        modules.CheckModule(DIRECTION.UP);
        // After Play on the result no coins are active until a band is filled, which again yields
        // five, so the eaten coin is back for the new run.
        Assert.Equal(5, Active<CCoin>().Length);
    }
}
