using UnityEngine;

/// <summary>
/// Keeps the player's stats: the current run's score, multiplier and bottles, and in PlayerPrefs
/// the coins (total bottles), best score, games played and the pro version flag.
/// </summary>
public class StatsController : MonoBehaviour
{
    private const string TotalBottlesKey = "TotalBottles";
    private const string BestScoreKey = "BestScore";
    private const string GamesPlayedKey = "GamesPlayed";
    private const string ProVersionKey = "IsGameUpgradedToProVersion";

    public static StatsController Instance { get; private set; }

    public float Score { get; set; }
    public int Multiplier { get; set; }
    public int BottlesCount { get; set; }

    public int TotalBottles
    {
        get { return PlayerPrefs.GetInt(TotalBottlesKey, 0); }
        private set { PlayerPrefs.SetInt(TotalBottlesKey, value); }
    }

    public int BestScore
    {
        get { return PlayerPrefs.GetInt(BestScoreKey, 0); }
    }

    public int GamesPlayed
    {
        get { return PlayerPrefs.GetInt(GamesPlayedKey, 0); }
    }

    public bool IsGameUpgradedToProVersion
    {
        get { return PlayerPrefs.GetInt(ProVersionKey, 0) == 1; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void SetGameUpgradedToProVersion()
    {
        PlayerPrefs.SetInt(ProVersionKey, 1);
    }

    public void ResetCurrentGameStats()
    {
        Score = 0;
        Multiplier = 1;
        BottlesCount = 0;
    }

    /// <summary>
    /// The run's bottles join the coins; the best score is kept and the game is counted.
    /// </summary>
    public void ReportGameOver()
    {
        TotalBottles += BottlesCount;

        if (Mathf.FloorToInt(Score) > BestScore)
        {
            PlayerPrefs.SetInt(BestScoreKey, Mathf.FloorToInt(Score));
        }

        PlayerPrefs.SetInt(GamesPlayedKey, GamesPlayed + 1);
    }

    public void BuyBottleOnStore(int count)
    {
        TotalBottles += count;
    }

    /// <summary>
    /// Takes count coins when there are enough; otherwise takes nothing and returns false.
    /// </summary>
    public static bool TakeBottleLikeGameCoins(int count)
    {
        if (Instance.TotalBottles < count)
        {
            return false;
        }

        Instance.TotalBottles -= count;
        return true;
    }
}
