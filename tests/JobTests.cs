/*
 * Plays whole jobs of the game through Game. Each test makes a fresh data folder, may first write
 * settings or a saved game, then calls Start and drives the app with drag, wait, click, key, open,
 * close and pause commands. It checks the printed screen, which menus are shown, the saved
 * settings and the captured console output. Game.Row reads board cells: row 1 is where a new row
 * appears, and row 8 is the bottom row that brings up Continue. Saved brick values and positions
 * are picked so each outcome follows from one or two straight shots.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Target = TargetCtrl.TargetType;

/// <summary>
/// One test a job of the game, played through the example as a user would.
/// </summary>
public class JobTests
{
    [Fact]
    public void NewGameStartsAtLevelOneWithTheHintUntilTheFirstAim()
    {
        using (var game = new Game().Start())
        {
            // A fresh start is level 1 with one ball, and row 1 already holds a brick worth 1.
            string screen = game.program.Screen();
            Assert.Contains("Score 1 | Best BEST 1 | Stars 0 | BallAmount x1", screen);
            Assert.True(game.IsShown("Prepare"));
            Assert.Contains("1", game.Row(1));

            // A drag of only 10 pixels is enough to hide the Prepare hint, even though it is too
            // short to shoot.
            game.Run("drag 540 1000 540 990");
            Assert.False(game.IsShown("Prepare"));
        }
    }

    [Fact]
    public void VolleyEndsWithANewRowAndEveryRowOneLower()
    {
        using (var game = new Game().Start())
        {
            string[] firstRow = game.Row(1);
            // After one volley the score and best score both become 2. The new row's bricks are
            // worth 2, and the old row sits one row lower.
            game.Run(Game.StraightUp, "wait 5");

            Assert.Contains("Score 2 | Best BEST 2", game.program.Screen());
            Assert.Equal(2, Setting.GetBestScore());
            Assert.Contains("2", game.Row(1));
            string[] movedRow = game.Row(2);
            // Column 3 is the middle of the seven cells, where the straight shot goes up, so its
            // brick may have lost a point. Ball-item cells are dropped from both rows before
            // comparing.
            Assert.Equal(firstRow.Where((cell, col) => col != 3 && cell != "o"), movedRow.Where((cell, col) => col != 3 && cell != "o"));

            // An angled drag towards x 300 sends the ball off to one side. The next ShootBall
            // position must then differ from 0 at two decimal places, because the following volley
            // starts where the ball came down.
            game.Run("drag 540 1000 300 700", "wait 6");
            float landedX = game.Find("ShootBall").transform.position.x;
            Assert.NotEqual(0f, landedX, 2);
        }
    }

    [Fact]
    public void ShortOrUpwardDragCancelsTheShot()
    {
        using (var game = new Game().Start())
        {
            // A 50-pixel drag is too short to shoot, and a drag whose y rises from 1000 to 1400
            // goes the wrong way. Neither spawns a ball or changes the header.
            game.Run("drag 540 1000 540 950", "wait 3", "drag 540 1000 540 1400", "wait 3");

            Assert.Contains("Score 1 | Best BEST 1 | Stars 0 | BallAmount x1", game.program.Screen());
            Assert.Empty(Engine.FindAll<BallCtrl>());
        }
    }

    [Fact]
    public void BallHitTakesOneOffABrickPicksUpABallItemAndAStar()
    {
        using (var game = new Game())
        {
            // Column 3 holds, from top to bottom, a brick worth 2, a star and a ball item, so a
            // straight shot passes through all three. The brick worth 9 in column 0 is out of the
            // shot's path and keeps the board from being cleared.
            game.SaveGame(5, 1, (Target.Brick, 3, 1, 2), (Target.Star, 3, 2, 0), (Target.ItemBall, 3, 3, 0), (Target.Brick, 0, 1, 9));
            game.Start();
            game.Run(Game.StraightUp, "wait 5");

            // The brick moved from row 1 to row 2 and lost one point, going from 2 to 1. The star
            // adds 1 to the saved count, and the item raises the ball count from 1 to 2.
            Assert.Equal("1", game.Row(2)[3]);
            Assert.Equal(1, Setting.GetStarCount());
            Assert.Contains("Stars 1 | BallAmount x2", game.program.Screen());

            game.Run(Game.StraightUp, "wait 5");
            // The second volley removes the brick that was worth 1. Its cell, now one row lower in
            // row 3, is empty.
            Assert.Equal(".", game.Row(3)[3]);
        }
    }

    [Fact]
    public void ClearedBoardSavesTheCheckpointTheNextGameStartsFrom()
    {
        using (var game = new Game())
        {
            // A single brick worth 1 at level 12 means the first hit clears the board.
            game.SaveGame(12, 3, (Target.Brick, 3, 1, 1));
            game.Start();
            string screen = game.Run(Game.StraightUp, "wait 1");

            Assert.Contains("CheckpointSave checkpoint level 12", screen);
            Assert.Equal(12, Setting.GetCheckPoint());

            game.Run("wait 4");
            game.Start();
            // Restarting from checkpoint 12 gives score 12 and 12 balls, not the 3 that were
            // saved. Best is 13 because the finished volley had already moved the score past 12.
            Assert.Contains("Score 12 | Best BEST 13 | Stars 0 | BallAmount x12", game.program.Screen());
            Assert.Contains("12", game.Row(1));
        }
    }

    [Fact]
    public void BricksOnTheFloorOfferOneContinueThatClearsThreeRows()
    {
        using (var game = new Game())
        {
            // Four bricks worth 50 in column 0, rows 4 to 7, cannot be broken by one ball. After
            // the volley they sit in rows 5 to 8, and the brick reaching row 8 brings up Continue.
            game.SaveGame(20, 1, (Target.Brick, 0, 7, 50), (Target.Brick, 0, 6, 50), (Target.Brick, 0, 5, 50), (Target.Brick, 0, 4, 50));
            Setting.SetStarCount(30);
            game.Start();
            game.Run(Game.StraightUp, "wait 4");
            Assert.True(game.IsShown("Continue"));
            // With 30 stars, paying the shown cost of 26 leaves 4, as checked below.
            Assert.Contains("StarCost 26", game.program.Screen());

            game.Run("click Continue OnTouchBtn_Continue", "wait 1");
            Assert.False(game.IsShown("Continue"));
            Assert.Equal(4, Setting.GetStarCount());
            // Continue empties rows 6 to 8 of column 0, and the brick in row 5 stays.
            Assert.Equal(new[] { ".", ".", "." }, new[] { game.Row(6)[0], game.Row(7)[0], game.Row(8)[0] });
            Assert.Equal("50", game.Row(5)[0]);

            // Three more volleys take the remaining brick from row 5 to row 8. Continue is shown
            // even when short of stars, so its absence here means it is offered only once per
            // game; GameOver follows.
            game.Run(Game.StraightUp, "wait 4", Game.StraightUp, "wait 4", Game.StraightUp, "wait 6");
            Assert.False(game.IsShown("Continue"));
            Assert.True(game.IsShown("GameOver"));
        }
    }

    [Fact]
    public void ContinueShortOfStarsDoesNothing()
    {
        using (var game = new Game())
        {
            game.SaveGame(20, 1, (Target.Brick, 0, 7, 50));
            game.Start();
            // With no stars, pressing Continue leaves the panel up and the brick still in row 8.
            game.Run(Game.StraightUp, "wait 4", "click Continue OnTouchBtn_Continue", "wait 1");

            Assert.True(game.IsShown("Continue"));
            Assert.Equal("50", game.Row(8)[0]);
        }
    }

    [Fact]
    public void GameOverPostsTheScoreAndSharesTheCapture()
    {
        using (var game = new Game())
        {
            Setting.UpdateBestScore(30);
            game.SaveGame(20, 1, (Target.Brick, 0, 7, 50));
            game.Start();
            string screen = game.Run(Game.StraightUp, "wait 4", "click Continue OnTouchBtn_NoThanks", "wait 2");

            // Level 20 plus the finished volley gives a final score of 21. That is below the
            // stored best of 30, so no NEW BEST appears.
            Assert.Contains("GameOverScore 21 | GameOverBest BEST 30", screen);
            Assert.DoesNotContain("NEW BEST", screen);
            Assert.Contains("[Social] score 21 reported to " + GPGSIds.leaderboard_top_score, game.Output);

            game.Run("click GameOver OnTouchBtn_Share", "click GameOver OnTouchBtn_LeaderBoard", "click GameOver OnTouchBtn_Rate");
            // The shared capture must start with the PNG file signature, and the same path must
            // appear in the Android share intent written to the output.
            byte[] png = File.ReadAllBytes(ScreenCapture.SavedFilePath);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
            Assert.Contains("EXTRA_STREAM, android.net.Uri.parse(file://" + ScreenCapture.SavedFilePath, game.Output);
            Assert.Contains("I scored 21 points", game.Output);
            Assert.Contains(".startActivity(", game.Output);
            Assert.Contains("[Social] leaderboard " + GPGSIds.leaderboard_top_score + ": 21", game.Output);
            Assert.Contains("open URL market://details?id=com.dalvanix.brick", game.Output);
            Assert.True(SocialUtil.IsRated());
        }
    }

    [Fact]
    public void BackKeyPausesAndResumes()
    {
        using (var game = new Game().Start())
        {
            // Escape is pressed while the ball is in flight. The ball's position must not change
            // during the two seconds of pause.
            game.Run(Game.StraightUp, "key escape");
            Vector3 ball = Engine.FindAll<BallCtrl>()[0].transform.position;
            game.Run("wait 2");
            Assert.True(game.IsShown("PauseMenu"));
            Assert.Equal(ball, Engine.FindAll<BallCtrl>()[0].transform.position);

            // A second escape resumes play, and the volley finishes normally with score 2.
            game.Run("key escape", "wait 5");
            Assert.False(game.IsShown("PauseMenu"));
            Assert.Contains("Score 2", game.program.Screen());
        }
    }

    [Fact]
    public void SpeedButtonShowsTenSecondsIntoAVolleyAndRunsTheGameFaster()
    {
        using (var game = new Game())
        {
            game.SaveGame(5, 1, (Target.ItemBall, 0, 1, 0));
            game.Start();
            // A near-flat drag to the right, with x moving 460 and y only 10, keeps the ball
            // bouncing a long time. The speed button must first appear between 9.5 and 10.5
            // seconds into the volley.
            game.Run("drag 540 1000 1000 990", "wait 9.5");
            Assert.False(game.IsShown("SpeedBtn"));
            game.Run("wait 1");
            Assert.True(game.IsShown("SpeedBtn"));

            game.Run("click MenuBattle OnPressBtn_Speed");
            Assert.True(Time.timeScale > 1f);
            // Once the volley ends, the button hides and the time scale goes back to 1. Score 6 is
            // level 5 plus one finished volley.
            game.Run("wait 6");
            Assert.False(game.IsShown("SpeedBtn"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("Score 6", game.program.Screen());
        }
    }

    [Fact]
    public void LeavingTheAppMidGameSavesItAndTheNextStartRestoresIt()
    {
        using (var game = new Game().Start())
        {
            // Pause stands for the app being sent to the background. Restarting with a different
            // seed must still show the very same board, so the board comes from the save and not
            // from new random rows.
            string board = game.Run(Game.StraightUp, "wait 4", Game.StraightUp, "wait 4", "pause");
            game.Start(seed: 7);

            Assert.Equal(board, game.program.Screen());
            Assert.False(game.IsShown("Prepare"));

            // A ball item that moved into the bottom row was counted then; the save forgets it.
            game.SaveGame(5, 1, (Target.ItemBall, 6, 7, 0), (Target.Brick, 0, 1, 50));
            game.Start();
            game.Run(Game.StraightUp, "wait 5", "pause");
            game.Start();
            Assert.Equal(".", game.Row(8)[6]);
        }
    }

    [Fact]
    public void ShopUnlocksABallForStarsAndTheNextGameShootsIt()
    {
        using (var game = new Game().Start())
        {
            Setting.SetStarCount(249);
            // At 249 stars the click leaves ball3 locked.
            string screen = game.Run("open Shop", "click ball3 OnTouchBtn_Ball");
            Assert.Contains("shop: ball1(selected) ball2(locked) ball3(locked)", screen);

            Setting.SetStarCount(260);
            screen = game.Run("click ball3 OnTouchBtn_Ball");
            // At 260 stars, unlocking ball3 leaves 10, so it costs 250.
            Assert.Contains("ShopStars 10", screen);
            Assert.Contains("shop: ball1 ball2(locked) ball3(selected)", screen);
            Assert.Contains("[Facebook] app event new-ball", game.Output);

            // Selecting an already unlocked ball again costs nothing, so the stars stay at 10.
            // Escape closes the shop.
            game.Run("click ball1 OnTouchBtn_Ball", "click ball3 OnTouchBtn_Ball", "key escape");
            Assert.Equal(10, Setting.GetStarCount());
            Assert.False(game.IsShown("Shop"));

            game.Start();
            game.Run(Game.StraightUp);
            // The choice survives a restart: the next shot's ball uses the ball3 sprite.
            Assert.Equal("ball3", Engine.FindAll<BallCtrl>()[0].theSpriteRenderer.sprite.name);
        }
    }

    [Fact]
    public void StarPackIsUnpaidUnlessTheStorePays()
    {
        using (var game = new Game().Start())
        {
            // The wait panel covers the purchase for about a second. An unpaid purchase adds no
            // stars and does not count as bought.
            game.Run("open Shop", "click Shop OnTouchBtn_BuyPackage1");
            Assert.True(game.IsShown("WaitPanel"));
            game.Run("wait 1");
            Assert.False(game.IsShown("WaitPanel"));
            Assert.Equal(0, Setting.GetStarCount());
            Assert.False(Purchaser.Instance.IsBoughtAnyPackageCoin());

            // Once the store is told to pay the next purchase, the same pack adds 500 stars.
            Billing.Store.PayNextPurchase();
            game.Run("click Shop OnTouchBtn_BuyPackage1", "wait 1", "click Shop OnTouchBtn_Back");
            Assert.Equal(500, Setting.GetStarCount());
            Assert.True(Purchaser.Instance.IsBoughtAnyPackageCoin());
            Assert.False(game.IsShown("Shop"));
        }
    }

    [Fact]
    public void HowToPlayDemoLoopsInTheSystemLanguageAndShowsPlayAfterTheFirstLoop()
    {
        using (var game = new Game())
        {
            // Game.Dispose sets the language back to English, so the other tests keep their
            // English texts.
            Application.systemLanguage = SystemLanguage.Turkish;
            game.Start();
            string screen = game.Run("open Tutor");
            Assert.Contains("TutorText Nişan almak için aşağı kaydır | HowToPlay Nasıl oynanır", screen);
            Assert.False(game.Find("PlayBtn").activeSelf);

            // Twelve seconds is past the end of the first demo loop. The play button appears, and
            // the how-to-play title is no longer on screen.
            screen = game.Run("wait 12");
            Assert.True(game.Find("PlayBtn").activeSelf);
            Assert.Contains("PlayBtn PLAY", screen);
            Assert.DoesNotContain("Nasıl oynanır", screen);
        }
    }

    [Fact]
    public void UiEffectsMoveScaleAndTurnTheirObjects()
    {
        using (var game = new Game().Start())
        {
            var hand = game.Find("PrepareHand").GetComponent<RectTransform>();
            game.Run("wait 1");
            // One second in, the hint hand has moved down past -150. After the menu is closed and
            // opened again, it must be back above -210 one second later.
            Assert.True(hand.anchoredPosition.y < -150f);
            game.Run("close Prepare", "open Prepare", "wait 1");
            Assert.True(hand.anchoredPosition.y > -210f);

            game.Run("open Shop", "click Shop OnTouchBtn_BuyPackage1", "wait 0.25");
            // The spinner turns only while the wait panel from the pack purchase is up.
            Assert.NotEqual(Quaternion.identity.w, game.Find("Spinner").transform.localRotation.w);

            game.Run("wait 1", "close Shop", "open GameOver", "wait 1.4");
            Assert.NotEqual(Quaternion.identity.w, game.Find("ShareBtn").transform.localRotation.w);

            game.Run("open Tutor", "wait 10");
            Assert.NotEqual(1f, game.Find("PlayBtn").transform.localScale.x);
        }
    }
}
