/*
 * Relays a trigger volume to BotTank: tanks inside are aimed at, and any exit drops the turret.
 */
using UnityEngine;

public class BotTurrent : MonoBehaviour
{
	public BotTank botTank;
	public TankPrefs tankPrefs;

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Tanks"))
        {
            botTank.RotateTowardObject(other.transform);
           

        }
    }

    private void OnTriggerExit()
    {
        botTank.SetTurrentInactive();
    }
}
