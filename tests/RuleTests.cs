/*
 * Checks the rules the game jobs rest on, each in isolation: settings caps and keep-highest
 * values, how bad saves are dropped, pool reuse and growth, digit layout, random and geometry
 * helpers, the rows new games build, ball contact, and rating and sharing. Tests that touch saved
 * data or the scene wrap themselves in Game, so every one gets an empty data folder. The math
 * tests need no scene and set the random seed themselves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: saved settings, saved games, pools, number display, the math
/// helpers and the rows AddPattern builds.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SettingCapsStarsPricesTheContinueAndKeepsTheHighestCheckpoint()
    {
        using (new Game())
        {
            // The star count is capped at 99999.
            Setting.SetStarCount(100000);
            Assert.Equal(99999, Setting.GetStarCount());

            // The Continue price changes between levels 11 and 12, from 5 stars to 15.
            Assert.Equal(5, Setting.GetStarCost(11));
            Assert.Equal(15, Setting.GetStarCost(12));

            // Setting a lower checkpoint replaces the current one, but the highest checkpoint ever
            // passed stays at 30.
            Setting.SetCheckPoint(30);
            Setting.SetCheckPoint(10);
            Assert.Equal(10, Setting.GetCheckPoint());
            Assert.Equal(30, Setting.GetMaxCheckPointPassed());

            // A lower score never replaces the best score.
            Setting.UpdateBestScore(5);
            Setting.UpdateBestScore(3);
            Assert.Equal(5, Setting.GetBestScore());

            Assert.True(Setting.IsBallUnlocked(Setting.DefaultBall));
            Assert.False(Setting.IsBallUnlocked("ball2"));
        }
    }

    [Fact]
    public void MalformedSaveIsThrownAwayAndANewGameStarts()
    {
        using (var game = new Game())
        {
            // The first save has "x" where a coordinate should be, and the second has only two
            // fields. Each must be dropped, leaving a fresh level-1 game with the has-save flag
            // reset to 0. SaveRaw sets that flag to 1 again before each Start.
            foreach (string data in new[] { "0,0.1,1.6,3_0,x,1.6,3_", "0,0.1_" })
            {
                game.SaveRaw(data, 9, 4);
                game.Start();
                Assert.Contains("Score 1 | Best BEST 1 | Stars 0 | BallAmount x1", game.program.Screen());
                Assert.Equal(0, PlayerPrefs.GetInt(BattleCtrl.KeyHasSaveData));
            }
        }
    }

    [Fact]
    public void PoolHandsOutTheLastReleasedGrowsWhenEmptyAndLeavesStrangersAlone()
    {
        using (var game = new Game().Start())
        {
            PoolCtrl pool = PoolCtrl.Instance;
            // Releasing first and then second and then asking again returns second, so the last
            // object released is handed out first. A released object is deactivated.
            GameObject first = pool.GetObject(EntityType.Dot);
            GameObject second = pool.GetObject(EntityType.Dot);
            pool.ReleaseObject(first);
            pool.ReleaseObject(second);
            Assert.False(second.activeSelf);
            Assert.Same(second, pool.GetObject(EntityType.Dot));

            int available = pool.GetAvaiableCount(EntityType.Dot);
            // Asking for one more than the available count must still give distinct objects, and
            // the pool logs that it grew.
            var taken = Enumerable.Range(0, available + 1).Select(i => pool.GetObject(EntityType.Dot)).ToList();
            Assert.Equal(available + 1, taken.Distinct().Count());
            Assert.Contains("Add To Pool: Dot", game.Output);

            var stranger = new GameObject("stranger");
            // An object the pool never handed out stays active and only causes a log message.
            pool.ReleaseObject(stranger);
            Assert.True(stranger.activeSelf);
            Assert.Contains("Object Is Not In Pool", game.Output);
            // GetObject returns null for BallShopItem in this scene.
            Assert.Null(pool.GetObject(EntityType.BallShopItem));
        }
    }

    [Fact]
    public void NumberShowsOneCentredDigitSpriteEachAndClears()
    {
        using (var game = new Game().Start())
        {
            int free = PoolCtrl.Instance.GetAvaiableCount(EntityType.Digit);
            var number = new GameObject("number").AddComponent<NumberCtrl>();
            // The new number borrows its digit sprites from the first NumberCtrl found in the
            // scene.
            number.source = Engine.FindAll<NumberCtrl>()[0].source;

            // 305 becomes three digit sprites spaced 0.19 apart and centred on 0, so the middle
            // digit sits at x 0.
            number.SetValue(305);
            var digits = Enumerable.Range(0, 3).Select(i => number.transform.GetChild(i)).ToList();
            Assert.Equal(new[] { "digit3", "digit0", "digit5" }, digits.Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
            Assert.Equal(new[] { -0.19f, 0f, 0.19f }, digits.Select(d => (float)System.Math.Round(d.localPosition.x, 3)));

            // Setting a shorter value removes the extra digits, and one digit is drawn at scale
            // 0.21.
            number.SetValue(7);
            Assert.Equal(1, number.transform.childCount);
            Assert.Equal(0.21f, number.transform.GetChild(0).localScale.x);

            number.ClearValue();
            Assert.Equal(0, number.transform.childCount);
            // Clearing gives every digit back to the pool, so its free count is back where it
            // started.
            Assert.Equal(free, PoolCtrl.Instance.GetAvaiableCount(EntityType.Digit));
        }
    }

    [Fact]
    public void ShuffleIsAPermutationRandomValuesLandOnStepsAndZeroHasNoSign()
    {
        Random.InitState(3);
        int[] array = Enumerable.Range(0, 20).ToArray();
        // The shuffle must return a new order of the same items and leave the input array as it
        // was. The list overload must keep the same items too.
        int[] shuffled = MathUtil.GetShuffle(array);
        Assert.Equal(array, shuffled.OrderBy(x => x));
        Assert.NotEqual(array, shuffled);
        Assert.Equal(Enumerable.Range(0, 20), array);
        Assert.Equal(array, MathUtil.GetShuffle(array.ToList()).OrderBy(x => x));

        // With step 0.25, two hundred draws between 1 and 2 must hit exactly the five values from
        // 1 to 2.
        var quarters = Enumerable.Range(0, 200).Select(i => MathUtil.GetRandomValue(1f, 2f, 0.25f)).Distinct().OrderBy(x => x);
        Assert.Equal(new[] { 1f, 1.25f, 1.5f, 1.75f, 2f }, quarters);
        // With step 0.3 between 0 and 1 the largest value is 0.9. No draw may go over the maximum
        // to 1.2.
        Assert.True(Enumerable.Range(0, 200).All(i => MathUtil.GetRandomValue(0f, 1f, 0.3f) < 0.95f));
        Assert.Equal(0f, MathUtil.GetSign(0f));
        Assert.Equal(-1f, MathUtil.GetSign(-3f));
    }

    [Fact]
    public void SegmentsIntersectWhenCrossingOrTouchingButNotWhenParallel()
    {
        Assert.True(MathUtil.CheckLineSegmentIntersection(new Vector3(0, 0), new Vector3(2, 2), new Vector3(0, 2), new Vector3(2, 0)));
        // Segments that only touch at an end point, here (1, 1), count as meeting.
        Assert.True(MathUtil.CheckLineSegmentIntersection(new Vector3(0, 0), new Vector3(1, 1), new Vector3(1, 1), new Vector3(2, 0)));
        // The lines y = x and the one through (2, 2) and (3, 0) meet at (2, 2), which is past the
        // end of the first segment, so the segments do not meet.
        Assert.False(MathUtil.CheckLineSegmentIntersection(new Vector3(0, 0), new Vector3(1, 1), new Vector3(2, 2), new Vector3(3, 0)));
        Assert.False(MathUtil.CheckLineSegmentIntersection(new Vector3(0, 0), new Vector3(2, 0), new Vector3(0, 1), new Vector3(2, 1)));
        // Segments on the same line that overlap, from 0 to 2 and from 1 to 3 on the x axis, still
        // count as not meeting.
        Assert.False(MathUtil.CheckLineSegmentIntersection(new Vector3(0, 0), new Vector3(2, 0), new Vector3(1, 0), new Vector3(3, 0)));
    }

    [Fact]
    public void LinesMeetIncludingVerticalOnesAndParallelsGiveZero()
    {
        Assert.Equal(new Vector3(1, 1), MathUtil.GetLineIntersectionPoint(new Vector3(0, 0), new Vector3(2, 2), new Vector3(0, 2), new Vector3(2, 0)));
        // A vertical line at x = 1 crosses y = x + 2 at (1, 3). A vertical line at x = 3 crosses y
        // = 2x at (3, 6).
        Assert.Equal(new Vector3(1, 3), MathUtil.GetLineIntersectionPoint(new Vector3(1, 0), new Vector3(1, 5), new Vector3(0, 2), new Vector3(2, 4)));
        Assert.Equal(new Vector3(3, 6), MathUtil.GetLineIntersectionPoint(new Vector3(0, 0), new Vector3(1, 2), new Vector3(3, 0), new Vector3(3, 1)));
        // Parallel lines, whether both horizontal or both vertical, give Vector3.zero.
        Assert.Equal(Vector3.zero, MathUtil.GetLineIntersectionPoint(new Vector3(0, 1), new Vector3(2, 1), new Vector3(0, 3), new Vector3(2, 3)));
        Assert.Equal(Vector3.zero, MathUtil.GetLineIntersectionPoint(new Vector3(1, 0), new Vector3(1, 1), new Vector3(2, 0), new Vector3(2, 1)));
    }

    [Fact]
    public void EveryNewRowHasSevenCellsAndOneBallItem()
    {
        using (var game = new Game().Start())
        {
            for (int volley = 0; volley < 4; volley++)
            {
                Assert.Equal(7, game.Row(1).Length);
                Assert.Equal(1, game.Row(1).Count(cell => cell == "o"));
                game.Run(Game.StraightUp, "wait 4");
            }
        }
    }

    [Fact]
    public void PlayCountsFourSevenAndTenStartWithOneOuterBrickAndTheBallBesideIt()
    {
        foreach (int playCount in new[] { 4, 7, 10 })
        {
            using (var game = new Game())
            {
                // Setting one less than the target count makes this Start the fourth, seventh or
                // tenth play. The seed changes with each run so the brick's side can differ.
                Setting.SetPlayCount(playCount - 1);
                game.Start(seed: playCount);
                List<string> row = game.Row(1).ToList();
                int brick = row.IndexOf("1");
                Assert.Contains(brick, new[] { 0, 1, 5, 6 });
                // The single brick worth 1 sits in an outer column, 0, 1, 5 or 6, and the ball
                // item sits on the cell next to it towards the middle. The other five cells are
                // empty.
                Assert.Equal("o", row[brick < 3 ? brick + 1 : brick - 1]);
                Assert.Equal(5, row.Count(cell => cell == "."));
            }
        }
    }

    [Fact]
    public void BallKeepsItsLaunchSpeedAndTurnsAFlatPathDownOnlyWhenAllowed()
    {
        using (new Game().Start())
        {
            BallCtrl ball = PoolCtrl.Instance.GetObject(EntityType.Ball).GetComponent<BallCtrl>();
            ball.body.velocity = new Vector2(-10f, 0.2f);
            // Without the second flag set, contact leaves a nearly flat velocity unchanged.
            ball.OnContact(true, false);
            Assert.Equal(new Vector2(-10f, 0.2f), ball.body.velocity);

            ball.body.velocity = new Vector2(-20f, 0.4f);
            ball.OnContact(true, true);
            Vector2 velocity = ball.body.velocity;
            // With both flags set, (-20, 0.4) is rescaled to the speed of (-10, 0.2), about
            // 10.002. Its direction is turned from about 178.9 degrees to -175, pointing down and
            // to the left.
            Assert.Equal(new Vector2(-10f, 0.2f).magnitude, velocity.magnitude, 3);
            Assert.Equal(-175f, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, 1);
        }
    }

    [Fact]
    public void SocialUtilRemembersNeverRateAndTweetsTheScore()
    {
        using (var game = new Game())
        {
            Assert.False(SocialUtil.IsNeverRate());
            // The never-rate choice is saved and read back within the same data folder.
            SocialUtil.NeverRate();
            Assert.True(SocialUtil.IsNeverRate());

            SocialUtil.ShareTwiter(42);
            Assert.Contains("open URL http://twitter.com/home?status=Amazing! I scored 42 points in", game.Output);
        }
    }
}
