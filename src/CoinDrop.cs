/*
 * Two seconds after enabling, flies the object to height 100 over 3 s, then destroys its parent.
 */
using UnityEngine;
using DG.Tweening;

public class CoinDrop : MonoBehaviour
{
    private void OnEnable()
    {
        Invoke(nameof(StartFlying), 2f);
    }

    void StartFlying()
    {
        transform.DOMoveY(100f, 3f).OnComplete(DestroyTank);
    }

    void DestroyTank()
    {
        Destroy(transform.parent.gameObject);
    }
}
