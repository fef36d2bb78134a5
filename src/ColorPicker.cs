/*
 * Manages the paint buttons for the player tank. The chosen index is read from the PlayerPaint
 * preference, with -1 meaning the default colour. Each tap either selects a paint or, on the
 * already selected one, clears it, and the chosen button is enlarged and the colour pushed to
 * GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ColorPicker : MonoBehaviour
{
    public Color[] PlayerColor;
    public GameObject[] PaintBtns;
    public Color DefaultColor;
    
    public Image tankColorImage;

    private int selectedItem;

    private void OnEnable()
    {
        if (GamePreferences.GetGamesPlayed() == 0)
        {
            // The rest of OnEnable still runs after this line, as SetActive(false) does not leave
            // the method.
            gameObject.SetActive(false);
        }

        int selectedPaint = PlayerPrefs.GetInt("PlayerPaint", -1);
        selectedItem = selectedPaint;

        if (selectedPaint == -1)
        {
            tankColorImage.color = DefaultColor;
        }
        else
        {
            // A saved index is used directly on PaintBtns and PlayerColor, so both arrays must
            // cover it.
            PaintBtns[selectedPaint].transform.DOScale(new Vector3(1.2f,1.2f,1.2f), 0.1f);

            

            tankColorImage.color = PlayerColor[selectedPaint];

            GameManager.instance.SetPlayerColor(PlayerColor[selectedPaint], selectedPaint);
        }

    }

    public void PaintTank(int selectedColor)
    {
        // Tapping the selected paint again reverts to the default colour.
        if(selectedColor == selectedItem)
        {
            GameManager.instance.SetDefaultColor();

            PaintBtns[selectedColor].transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);

            tankColorImage.color = DefaultColor;

            tankColorImage.DOColor(DefaultColor, 0.1f);

            selectedItem = -1;
        }
        else
        {
            // Only the tapped button stays enlarged at 1.2; every other one returns to 1.
            for (int i = 0; i < PaintBtns.Length; i++)
            {
                if (i == selectedColor)
                {
                    PaintBtns[i].transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
                }
                else
                {
                    PaintBtns[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
                }
            }

            GameManager.instance.SetPlayerColor(PlayerColor[selectedColor], selectedColor);


            tankColorImage.DOColor(PlayerColor[selectedColor], 0.1f);

            selectedItem = selectedColor;
        }
            
    }
}
