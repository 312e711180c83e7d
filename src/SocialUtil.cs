using UnityEngine;

using GooglePlayGames;

public class SocialUtil
{
    private static bool WasCheckAuthenticated = false;

    public const string KeyInvitedFriend = "SocialUtil_KeyInvitedFriend";

    const string KeyRated = "SocialUtil_KeyRated";

    const string KeyNeverRate = "SocialUtil_KeyNeverRate";

    public const string PackageName = "com.dalvanix.brick";

    public const string AppName = "Brick Blast Ball";

    public const string Web_IOS_AppURL = "";

    public const string Web_Android_AppURL = "http://play.google.com/store/apps/details?id=com.dalvanix.brick";

    static System.Action<bool> _adSelectResult;

    static System.Action _captureCallback;

    public static void Init()
    {
        PlayGamesPlatform.Activate();
    }

    public static void ShareNative(int scoreValue)
    {
        string message = string.Format("Amazing! I scored {0} points in {1} {2}", scoreValue, SocialUtil.AppName, SocialUtil.Web_Android_AppURL);

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + ScreenCapture.SavedFilePath);

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");

        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");

        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        unityActivity.Call("startActivity", chooser);
    }


    static void CheckAuthenticate(System.Action callback = null)
    {
        WasCheckAuthenticated = true;

        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success && callback != null)
                {
                    callback();
                }
            });
        }
    }

    public static void PostScore(int scoreValue)
    {
        if (Social.localUser.authenticated)
        {
            PostScoreWithAuthenticated(scoreValue);
        }
        else
        {
            if (!WasCheckAuthenticated)
            {
                CheckAuthenticate(() =>
                {
                    PostScoreWithAuthenticated(scoreValue);
                });
            }
        }
    }

    static void PostScoreWithAuthenticated(int scoreValue)
    {
        string leaderboardId = null;

#if UNITY_ANDROID
        leaderboardId = GPGSIds.leaderboard_top_score;
#endif

        if (!string.IsNullOrEmpty(leaderboardId))
        {
            Social.ReportScore(scoreValue, leaderboardId, (bool success) =>
            {

            });
        }
    }

    public static void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_top_score);
        }
        else
        {
            CheckAuthenticate(() =>
            {
                Social.ShowLeaderboardUI();
            });
        }
    }


    public static void Rate()
    {
        string url = null;

#if UNITY_ANDROID
            url = "market://details?id=" + PackageName;

#else

#endif

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }

        PlayerPrefs.SetInt(KeyRated, 1);
    }

    public static void NeverRate()
    {
        PlayerPrefs.SetInt(KeyNeverRate, 1);
    }

    public static bool IsNeverRate()
    {
        return PlayerPrefs.GetInt(KeyNeverRate, 0) == 1;
    }

    public static bool IsRated()
    {
        return PlayerPrefs.GetInt(KeyRated, 0) == 1;
    }

    public static void ShareTwiter(int scoreValue)
    {
        string url = string.Empty;
#if UNITY_IOS
        url = "http://twitter.com/intent/tweet?text=Amazing! I scored " + scoreValue + " points in "+ AppName + " http://itunes.apple.com/app/id" + PackageName;
#else
        url = "http://twitter.com/home?status=Amazing! I scored " + scoreValue + " points in " + AppName + " http://play.google.com/store/apps/details?id=" + PackageName;
#endif

        Application.OpenURL(url);
    }
}
