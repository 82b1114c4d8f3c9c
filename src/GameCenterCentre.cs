/*
 * Static helpers over Unity's Social API for signing in, posting a chapter's score to its
 * leaderboard and opening the leaderboard UI; the two callbacks only log the success flag.
 */
using UnityEngine;

public static class GameCenterCentre
{
    public static void SignIn()
    {
        Social.localUser.Authenticate(HandleAuthenticated);
    }

    public static void UploadChapterScore(int chapterID, long score)
    {
        string leaderboardName = "blank";

        // get the right leaderboard
        switch(chapterID)
        {
            case 0:     leaderboardName = "L01"; break;
            case 1:     leaderboardName = "L02"; break;
            case 2:     leaderboardName = "L03"; break;
        }

        // When the local user is not signed in, the score is not reported.
        if(Social.localUser.authenticated)
        {
            // send the score
            Social.ReportScore(score, leaderboardName, HandleScoreReported);
        }
    }

    public static void ShowLeaderboard()
    {
        if(Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
            Debug.Log("Showing leaderboard");
        }
    }

    static void HandleAuthenticated(bool success)
    {
        Debug.Log("*** HandleAuthenticated: success = " + success);
    }

    static void HandleScoreReported(bool success)
    {
        Debug.Log("Score Reported: success = " + success);
    }
}
