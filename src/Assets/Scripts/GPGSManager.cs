/*
 * Posts scores to one of two leaderboards, picked by a short name, through Unity's Social API, and
 * opens the leaderboard screen; Awake sets m_instance.
 */
using UnityEngine;

public class GPGSManager : MonoBehaviour
{
    public static GPGSManager m_instance;

    [SerializeField]
    private string leaderboardScoreId = "leaderboard_best_score";
    [SerializeField]
    private string leaderboardHitId = "leaderboard_best_hit";

    void Awake()
    {
        m_instance = this;
    }

    public void ReportScore(string board, int score)
    {
        string id;
        // Only "score" and "hit" map to a board; any other name is logged and nothing is sent.
        switch (board)
        {
            case "score":
                id = leaderboardScoreId;
                break;
            case "hit":
                id = leaderboardHitId;
                break;
            default:
                Debug.Log("unknown leaderboard: " + board);
                return;
        }

        Social.ReportScore(score, id, (bool success) =>
        {
            if (!success)
            {
                Debug.Log("ReportScore failed: " + id);
            }
        });
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
}
