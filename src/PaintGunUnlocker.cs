using UnityEngine;

/// <summary>
/// Shows the paint gun panel once, after the first game; the saved flag stops it from showing
/// again.
/// </summary>
public class PaintGunUnlocker : MonoBehaviour
{
    public GameObject paintGunPanel;
    // Start is called before the first frame update
    void Start()
    {
        if (GamePreferences.GetGamesPlayed() != 0 && GamePreferences.GetPaintMessage() == 0)
        {
            paintGunPanel.SetActive(true);
            GamePreferences.SetPaintMessage(1);
        }
    }

    
}
