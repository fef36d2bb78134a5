using UnityEngine;

/// <summary>
/// Saved preferences: games played and whether the paint gun message was shown (1) or not (0).
/// </summary>
public static class GamePreferences
{
    public static int GetGamesPlayed()
    {
        return PlayerPrefs.GetInt("GamesPlayed", 0);
    }

    public static int GetPaintMessage()
    {
        return PlayerPrefs.GetInt("PaintMessage", 0);
    }

    public static void SetPaintMessage(int shown)
    {
        PlayerPrefs.SetInt("PaintMessage", shown);
    }
}
