using UnityEngine;

/// <summary>
/// Static helper class to load and store data.
/// </summary>
public static class DataManager
{
    #region constants

    /// <summary>
    /// Highscore PlayerPrefs key.
    /// </summary>
    private const string HighscoreKey = "DataManager.HighscoreKey";

    #endregion

    #region properties

    public static int highscore
    {
        // Returns 0 when nothing has been saved yet, which GameManager reads as a first play.
        get { return PlayerPrefs.GetInt(HighscoreKey, 0); }
        set { PlayerPrefs.SetInt(HighscoreKey, value); }
    }

    #endregion
}
