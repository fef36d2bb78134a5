/*
 * Sinks the chest 2 units over 0.5 s, then rebuilds the NavMesh, opens the chest and swaps the
 * fire objects for the fuse objects.
 */
using UnityEngine;
using DG.Tweening;

public class ChestController : MonoBehaviour
{
    public GameObject Chest;
    public GameObject[] fire;
    public GameObject[] fuse;
    public void ChestMove()
    {
        transform.DOMoveY(transform.position.y - 2f, 0.5f).OnComplete(ChestGroundAfterMove);
        gameObject.layer = 11;
    }

    void ChestGroundAfterMove()
    {
        LevelGenrator.instance.NavMeshReresh();

        Chest.GetComponent<ChestDemo>().OpenChest();

        foreach(GameObject eachObject in fire)
        {
            eachObject.SetActive(false);
        }

        foreach (GameObject eachObject in fuse)
        {
            eachObject.SetActive(true);
        }

    }
}
