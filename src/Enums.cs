/*
 * Holds constants shared across the game: the EntityType values that key the object pools, the
 * string names of events, and the ids used for achievements and the leaderboard.
 */
using UnityEngine;


public enum EntityType
{
	/// <summary>
	/// Invalid is zero, so an EntityType field that is never set defaults to it. The other members
	/// count up from one in declaration order, so reordering them changes their numeric values.
	/// </summary>
	Invalid = 0,
	
	Ball,
	
	Brick,
	
	ItemBall,

    FallItemBall,

    BrickParticle,

    Digit,

    LineSegment,
    
    Star,

    StarParticle,

    Dot,

    BallShopItem
}

/// <summary>
/// Event names are const strings, so each caller gets the value built in at its own compile time.
/// </summary>
public static class EventName
{
	public const string RewardVideoClosed = "RewardVideoClosed";
	public const string PurchaseFinish = "PurchaseFinish";
    public const string PurchaseStart = "PurchaseStart";
    public const string VideoAdsRewarded = "VideoAdsRewarded";
    public const string EntityRemoveOutCamera = "EntityRemoveOutCamera";
	public const string TouchResumeBtn = "TouchResumeBtn";
    public const string GameOver = "GameOver";
    public const string InterstitialAdHidden = "InterstitialAdHidden";
}

/// <summary>
/// SocialUtil reads leaderboard_top_score both to report scores and to open the leaderboard UI.
/// </summary>
public static class GPGSIds
{
    public const string achievement_platinum_medal = "YOUR_ACHIEVEMENT_PLATINUM_MEDAL_ID";
    public const string achievement_super_medal = "YOUR_ACHIEVEMENT_SUPER_MEDAL_ID";
    public const string leaderboard_top_score = "YOUR_LEADERBOARD_TOP_SCORE_ID";
    public const string achievement_silver_medal = "YOUR_ACHIEVEMENT_SILVER_MEDAL_ID";
    public const string achievement_bronze_medal = "YOUR_ACHIEVEMENT_BRONZE_MEDAL_ID";
    public const string achievement_gold_medal = "YOUR_ACHIEVEMENT_GOLD_MEDAL_ID";
}
