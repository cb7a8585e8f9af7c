/*
 * Wraps Unity's Social API for the local user: it authenticates on demand, reports the
 * calculator's running total to a single leaderboard and opens the leaderboard UI. Reporting and
 * showing both go through SetLeaderboardScore, which does nothing unless the user is
 * authenticated, so paths that may start signed out log in first and continue from the login
 * success callback.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GCScoringSender {
    public static void LoginIfNeed() {
        if (!isAuthenticated) Login();
    }

    public static void Login() {
        Login(null, null);
    }

    public static void Login(Action onSuccess, Action onFail) {
        // Exactly one of the two callbacks runs per authentication result, and a null callback is
        // simply skipped.
        Social.localUser.Authenticate((bool success) => {
            if (success && onSuccess != null) onSuccess();
            if (!success && onFail != null) onFail();
            
        });
    }


    public static bool isAuthenticated {
        get { return Social.localUser.authenticated; }
        set {}
    }

    public static string username {
        get {
            return isAuthenticated ? Social.localUser.userName : string.Empty;
        }
    }

    /// <summary>
    /// When already signed in, the score is pushed and the UI opened at once; otherwise the same
    /// two steps run from the login success callback, and a failed login shows a message box
    /// instead.
    /// </summary>
    public static bool ShowLeaderboards() {
        bool res = false;
        if (isAuthenticated) {
            SetLeaderboardScore();
            Social.ShowLeaderboardUI();
            res = true;
        }
        else {
            Login(() => {
                SetLeaderboardScore();
                Social.ShowLeaderboardUI();
                res = true;
            },
            () => {
                    UIMessages.CreateSimpleMessage("Game Center is not\navailable now", "Ok", () => {}, string.Empty, null);   
            });
        }

        return res;
    }


    public static void SendLeaderBoards() {
        if (!isAuthenticated)
            Login(() => { if (isAuthenticated) sendLeaderBoards_ext(); }, null);
        else
            sendLeaderBoards_ext();
    }

    private static void sendLeaderBoards_ext() {
        SetLeaderboardScore();
    }


    private static void SetLeaderboardScore() {
        string lboard = "TotalScore_id";
        if (!isAuthenticated) return;

        int totalscore = GCScoringCalculator.GetTotalScore();
        Social.ReportScore(totalscore, lboard, (bool result) => {
            if (result)
                Debug.Log(string.Format("GC: Successfully set score {0} for leaderboard {1}", totalscore, lboard));
            else
                Debug.LogError(string.Format("GC: Error setting score for leaderboard {0}", lboard));
        });
    }
}
