// Stand-in for the game's Google Play Games sign-in: nobody signs in on these machines, so
// googleServiver (the signed-in service) stays null.
using UnityEngine;

public class GoogleService : MonoBehaviour
{
    public static GoogleService googleServiver = null;

    public void ShowLeaderboardUI()
    {
        Debug.Log("GoogleService: leaderboard shown");
    }
}
