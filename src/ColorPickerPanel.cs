/*
 * Panel hides itself on enable until a game has been played; AddCoins reveals the paint gun and
 * ActivateTank closes the panel.
 */
using UnityEngine;

public class ColorPickerPanel : MonoBehaviour
{
    public GameObject paintGun;

    private void OnEnable()
    {
        if (GamePreferences.GetGamesPlayed() == 0)
        {
            gameObject.SetActive(false);
        }
    }
    void Start()
    {
        
    }

    public void AddCoins()
    {
        paintGun.SetActive(true);
    }

    public void OpenCollectBtns()
    {
        
    }

    public void ActivateTank()
    {
        ClosePanel();
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
