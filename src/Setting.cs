/*
 * Stores player progress in PlayerPrefs under fixed keys: best score, play count, stars,
 * checkpoints, unlocked balls and the selected ball. Getters default to 0, or to the default ball
 * for the selection. Some setters only ever raise a stored maximum.
 */
using UnityEngine;

public static class Setting
{
    private const string KeyBestScore = "Setting_KeyBestScore";
    private const string KeyPlayCount = "Setting_KeyPlayCount";
    private const string KeyStarCount = "Setting_KeyStarCount";
    private const string KeyCheckPoint = "Setting_KeyCheckPoint";
    private const string KeyMaxCheckPointPassed = "Setting_KeyMaxCheckPointPassed";

    private const string KeyBallUnlockedPrefix = "Setting_KeyBallUnlockedPrefix_";
    private const string KeySelectedBall = "Setting_KeySelectedBall";
    public const string DefaultBall = "ball1";

    #region Public Method

    /// <summary>
    /// Writes only when the new value beats the stored best, so the best score never goes down.
    /// </summary>
    public static void UpdateBestScore(int value)
    {
        if (value > GetBestScore())
        {
            PlayerPrefs.SetInt(KeyBestScore, value);
        }
    }

    public static int GetBestScore()
    {
        return PlayerPrefs.GetInt(KeyBestScore, 0);
    }

    public static void SetPlayCount(int value)
    {
        PlayerPrefs.SetInt(KeyPlayCount, value);
    }

    public static int GetPlayCount()
    {
        return PlayerPrefs.GetInt(KeyPlayCount, 0);
    }

    public static int GetStarCount()
    {
        return PlayerPrefs.GetInt(KeyStarCount, 0);
    }

    /// <summary>
    /// Caps stars at 99999 but sets no lower bound.
    /// </summary>
    public static void SetStarCount(int value)
    {
        if (value > 99999)
        {
            value = 99999;
        }

        PlayerPrefs.SetInt(KeyStarCount, value);
    }

    /// <summary>
    /// The cost is 5 for any score up to 11 and 5*score/4 above that, using integer division. A
    /// score of 12 costs 15 and 13 costs 16.
    /// </summary>
    public static int GetStarCost(int scoreValue)
    {
        int starCost = 5;
        if (scoreValue > 11)
            starCost = (5*scoreValue/4);
        
        return starCost;
    }

    /// <summary>
    /// Always stores the current checkpoint, and raises the stored maximum only when this one is
    /// higher.
    /// </summary>
    public static void SetCheckPoint(int checkpoint)
    {
        PlayerPrefs.SetInt(KeyCheckPoint, checkpoint);

        if (checkpoint > GetMaxCheckPointPassed())
        {
            PlayerPrefs.SetInt(KeyMaxCheckPointPassed, checkpoint);
        }
    }

    public static int GetCheckPoint()
    {
        return PlayerPrefs.GetInt(KeyCheckPoint, 0);
    }

    public static int GetMaxCheckPointPassed()
    {
        return PlayerPrefs.GetInt(KeyMaxCheckPointPassed, 0);
    }

    public static bool IsBallUnlocked(string ballId)
    {
        // The default ball counts as unlocked without any stored key. Other balls are unlocked
        // only if their prefixed key holds 1.
        return ballId.Equals(DefaultBall) || PlayerPrefs.GetInt(KeyBallUnlockedPrefix + ballId, 0) == 1;
    }

    public static void SetBallUnlocked(string ballId)
    {
        PlayerPrefs.SetInt(KeyBallUnlockedPrefix + ballId, 1);
    }

    public static string GetSelectedBall()
    {
        return PlayerPrefs.GetString(KeySelectedBall, DefaultBall);
    }

    public static void SetSelectedBall(string ballId)
    {
        PlayerPrefs.SetString(KeySelectedBall, ballId);
    }

    #endregion
}
