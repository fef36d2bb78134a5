/*
 * Runs the chest reward sequence after the open trigger. BlastCoins lifts the coin 2 units in 0.1
 * s, and StartSpeed spins it up to 3000 degrees per second over 1 s. BombCoin then hides it,
 * bursts particles at its spot, shakes the camera and opens the win panel 1 s later.
 */
using UnityEngine;
using DG.Tweening;

public class ChestDemo : MonoBehaviour
{
    public ParticleSystem CoinBlast;
    public Animator chestAnim;
    public GameObject Coin;
    private void Awake()
    {
        chestAnim = GetComponent<Animator>();
    }

    public void OpenChest()
    {
        chestAnim.SetTrigger("open");
    }
    void BlastCoins()
    {
        Coin.transform.DOMoveY(Coin.transform.position.y + 2f, 0.1f).OnComplete(StartSpeed);

        
    }

    void BombCoin()
    {
        

        CoinBlast.transform.position = Coin.transform.position;
        Coin.SetActive(false);
        CoinBlast.gameObject.SetActive(true);
        CoinBlast.Play();
        Camera.main.DOShakePosition(0.5f, 1f, 10, 90, true);
        Invoke(nameof(OpenWinPanel), 1);
    }

    void StartSpeed()
    {
        DOTween.To(() => Coin.GetComponent<Rotator>().speed, x => Coin.GetComponent<Rotator>().speed = x, 3000f, 1f).OnComplete(BombCoin);
    }

    void OpenWinPanel()
    {
        GameManager.instance.OpenWinPanel();
    }
}
