using UnityEngine;

/// <summary>
/// Sits on the parent of a tank, its shells and its coin: the tank's colour, flag and kills.
/// </summary>
public class TankPrefs : MonoBehaviour
{
    public Color tankColor;
    public bool flagHolder;
    public Texture tankFlag;
    public int kills;

    public Color GetColor()
    {
        return tankColor;
    }

    /// <summary>
    /// Counts the kill, upgrades this group's tank by the killed tank's level and takes the killed
    /// tank out of the round.
    /// </summary>
    public void AddKills(int killedTankLevel, GameObject killedTank)
    {
        kills++;

        PlayerTank playerTank = GetComponentInChildren<PlayerTank>();

        if (playerTank)
        {
            playerTank.UpgradeTank(killedTankLevel);
        }
        else
        {
            GetComponentInChildren<BotTank>().UpgradeTank(killedTankLevel);
        }

        GameManager.instance.SubtractPlayers(killedTank);
    }
}
