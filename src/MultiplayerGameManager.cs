/*
 * Start and Update are empty, so the component has no effect.
 */
using UnityEngine;
using DG.Tweening;

public class MultiplayerGameManager : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
