using System.Collections;
using UnityEngine;

/// <summary>
/// The player's tank, as far as crates and kills reach it: the same heal, upgrade and shield rules
/// as BotTank.
/// </summary>
public class PlayerTank : MonoBehaviour
{
    public float health = 100f;
    public int currentLevel;
    public int upgradeLevel;
    public int shieldTime;
    public bool shieldActive;

    public void AddHealth(int healthToAdd, bool fromCrate)
    {
        health = System.Math.Min(health + healthToAdd, 100);
    }

    public void UpgradeTank(int killedTankLevel)
    {
        AddHealth(50, false);

        if (killedTankLevel <= upgradeLevel && currentLevel < upgradeLevel)
        {
            currentLevel = System.Math.Min(killedTankLevel + currentLevel + 1, upgradeLevel);
        }
    }

    public void ActivateShield()
    {
        StopCoroutine("ShieldReset");
        StartCoroutine("ShieldReset");
    }

    IEnumerator ShieldReset()
    {
        shieldActive = true;
        yield return new WaitForSeconds(shieldTime);
        shieldActive = false;
    }
}
