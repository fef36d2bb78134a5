using UnityEngine;

/// <summary>
/// Pooled shell: damages the bot it hits, credited to the TankPrefs it is parented to, then goes
/// back to the pool.
/// </summary>
public class ShellActivator : MonoBehaviour
{
    public int damage = 25;
    public int damageUpgrade = 10;

    public void UpgradeDamage()
    {
        damage += damageUpgrade;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Tanks") && collision.gameObject.GetComponent<BotTank>())
        {
            collision.gameObject.GetComponent<BotTank>().ApplyDamage(damage, transform.parent.GetComponent<TankPrefs>());
        }

        gameObject.SetActive(false);
    }
}
