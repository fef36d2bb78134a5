using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Round state: the live tanks and active crates the bots search, the win panel and the player's
/// paint.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public bool gameStart;
    public List<GameObject> tankList = new List<GameObject>();
    public List<GameObject> crateList = new List<GameObject>();
    public GameObject winPanel;

    public Color defaultColor;
    public Color playerColor;

    private void Awake()
    {
        instance = this;
    }

    public void SubtractPlayers(GameObject tank)
    {
        tankList.Remove(tank);
    }

    public void OpenWinPanel()
    {
        winPanel.SetActive(true);
    }

    /// <summary>
    /// Saves the paint index under "PlayerPaint", which ColorPicker reads back; -1 is the default
    /// colour.
    /// </summary>
    public void SetPlayerColor(Color color, int paint)
    {
        playerColor = color;
        PlayerPrefs.SetInt("PlayerPaint", paint);
    }

    public void SetDefaultColor()
    {
        SetPlayerColor(defaultColor, -1);
    }
}
