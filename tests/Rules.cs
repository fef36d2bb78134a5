/*
 * Pins down the finer rules behind bots, crates and the paint UI: which targets are chosen, when
 * upgrades and shields apply, how firing and crate timers behave, and when paint panels and
 * messages appear. Each test builds a small scene with Bot or the Arena helpers, steps time with
 * Engine.Play and checks state after direct calls or Hit contacts. PlayerPrefs keys are read with
 * defaults that differ from the expected value, so an unwritten key fails instead of passing.
 */
using UnityEngine;
using Xunit;
using static BotTank.BotType;

/// <summary>The rules and branches that BotTank's jobs rest on.</summary>
public class BotTankRules : Scene
{
    [Fact]
    public void FindClosestEnemySkipsItselfAndTheDeadAndComparesSquaredDistances()
    {
        // The dead bot at x 2 would be nearest, so it must be skipped once destroyed; the frame
        // played next lets the destroy take effect.
        BotTank bot = Bot(hard, 0), dead = Bot(hard, 2), far = Bot(hard, 11);
        Object.Destroy(dead.gameObject);
        Engine.Play(0.02f);
        bot.FindClosestEnemy();
        // At 11 units the far bot is out of range, so nothing is chosen; moved to 9.9 it is found.
        Assert.False(bot.enemyInrange);
        Assert.Null(bot.enemyObject);
        far.transform.position = new Vector3(9.9f, 0, 0);
        bot.FindClosestEnemy();
        Assert.Same(far.gameObject, bot.enemyObject);
    }

    [Fact]
    public void HardBotTakesACrateInRangeOverAnEnemy()
    {
        BotTank bot = Bot(hard, 0), enemy = Bot(easy, 9);
        enemy.agent.enabled = false;
        // The crate six units behind is dropped and given half a second before the search.
        Arena.PowerCrate(new Vector3(0, 0, -6)).gameObject.SetActive(true);
        Engine.Play(0.5f);
        bot.FindClosestEnemy();
        game.gameStart = true;
        Engine.Play(0.5f);
        // Going for the crate, the bot should use a stopping distance of 0 and head toward z -6,
        // reaching about z -2 after half a second rather than moving toward the enemy at x 9.
        Assert.Equal(0, bot.agent.stoppingDistance);
        Assert.Equal(-2, bot.transform.position.z, 1);
    }

    [Fact]
    public void OnEdgeHeadsForARemainingBlockAndLatchesForThreeSeconds()
    {
        BotTank bot = Bot(easy, 0);
        game.gameStart = true;
        // The first call latches onEdge; the second, a second later, must not change the course,
        // which should by then have the bot past z 3 with over 15.5 units still to go.
        bot.SetOnEdge();
        Engine.Play(1);
        bot.SetOnEdge();
        Assert.True(bot.transform.position.z > 3 && bot.agent.remainingDistance > 15.5f);
        // 3.1 seconds after the first call the latch has cleared, and a fresh call then holds for
        // at least 1.5 seconds.
        Engine.Play(2.1f);
        Assert.False(bot.onEdge);
        bot.SetOnEdge();
        Engine.Play(1.5f);
        Assert.True(bot.onEdge);
    }

    [Fact]
    public void ShieldBlocksTankDamageButNotDamageWithNoKiller()
    {
        BotTank bot = Bot(hard, 0), shooter = Bot(hard, 8);
        Engine.Play(0.02f);
        // The shield turns away 25 damage from a tank, but ApplDamageAfterTime, which names no
        // killer, still takes health to 0, drops the bot from tankList and credits no kill.
        bot.ActivateShield();
        bot.ApplyDamage(25, shooter.tankPrefs);
        Assert.Equal(100f, bot.health);
        bot.ApplDamageAfterTime();
        Assert.Equal(0f, bot.health);
        Assert.DoesNotContain(bot.gameObject, game.tankList);
        Assert.Equal(0, shooter.tankPrefs.kills);
    }

    [Fact]
    public void UpgradeFollowsTheLevelRuleUpToUpgradeLevel()
    {
        BotTank bot = Bot(hard, 0), other = Bot(hard, 5);
        // A fresh bot reaches level 1 with UpgradeTank(0), and UpgradeTank(3) then changes
        // nothing; the other bot reaches level 2 with arguments 2 then 0 and keeps 35 shell
        // damage.
        bot.UpgradeTank(0);
        Assert.Equal(1, bot.currentLevel);
        bot.UpgradeTank(3);
        Assert.Equal(1, bot.currentLevel);
        other.UpgradeTank(2);
        other.UpgradeTank(0);
        Assert.Equal(2, other.currentLevel);
        Assert.Equal(35, other.tankPrefs.transform.GetChild(4).GetComponent<ShellActivator>().damage);
    }

    [Fact]
    public void FireDropsTheShotWithEveryShellInFlightAndTrainingBotsNeverFire()
    {
        BotTank bot = Bot(hard, 0), trainee = Bot(training, 8);
        Engine.Play(0.02f);
        // Three shots put every pooled shell in flight, so a fourth must leave the first shell's
        // velocity untouched.
        for (int shot = 0; shot < 3; shot++)
        {
            bot.Fire();
        }
        Rigidbody first = bot.tankPrefs.transform.GetChild(4).GetComponent<Rigidbody>();
        Vector3 velocity = first.velocity;
        bot.Fire();
        Assert.Equal(velocity, first.velocity);
        // A training bot facing the hard bot must still never set the Fire flag.
        trainee.RotateTowardObject(bot.transform);
        Assert.True(trainee.isFacingEnemy);
        Assert.False(trainee.GetComponent<Animator>().GetBool("Fire"));
    }
}

public class CrateRules : Scene
{
    [Fact]
    public void EachTypeReachesAPlayerTankAsWellAsABot()
    {
        // A bare player tank is tagged Tanks and given an upgrade level and shield time so crates
        // can act on it as they do on a bot.
        PlayerTank player = new GameObject("Player").AddComponent<PlayerTank>();
        player.tag = "Tanks";
        player.upgradeLevel = 2;
        player.shieldTime = 5;
        BotTank bot = Bot(hard, 0);
        Crate crate = Arena.PowerCrate(Vector3.zero);
        // Pick reactivates the crate before each contact, since a pickup switches it off, and
        // hands the type to the player first, then the bot.
        void Pick(Crate.CrateType type)
        {
            foreach (Component tank in new Component[] { player, bot })
            {
                crate.gameObject.SetActive(true);
                crate.selectedCrate = type;
                Hit(crate.gameObject, tank.gameObject);
            }
        }
        // Health goes from 20 to 50 for both, and an upgrade raises each to level 1.
        player.health = bot.health = 20;
        Pick(Crate.CrateType.health);
        Assert.Equal(50f, player.health);
        Assert.Equal(50f, bot.health);
        Pick(Crate.CrateType.upgrade);
        Assert.Equal(1, player.currentLevel);
        Assert.Equal(1, bot.currentLevel);
        // Two shield pickups three seconds apart leave both shields up six seconds after the
        // first.
        Pick(Crate.CrateType.shield);
        Engine.Play(3);
        Pick(Crate.CrateType.shield);
        Engine.Play(3);
        Assert.True(player.shieldActive);
        Assert.True(bot.ShieldObject.activeSelf);
    }

    [Fact]
    public void CratePickedUpAndDroppedAgainStaysItsFullTime()
    {
        Crate crate = Arena.PowerCrate(Vector3.zero);
        crate.gameObject.SetActive(true);
        // Picked up after 3 seconds and dropped again, the crate still lasts past 4 more seconds
        // and is gone by 5.5, so its timer starts over on each drop.
        Engine.Play(3);
        Hit(crate.gameObject, Bot(hard, 0).gameObject);
        crate.gameObject.SetActive(true);
        Engine.Play(4);
        Assert.True(crate.gameObject.activeSelf);
        Engine.Play(1.5f);
        Assert.False(crate.gameObject.activeSelf);
    }
}

public class PaintRules : Scene
{
    [Fact]
    public void FirstTapOnPaintZeroSelectsItAndASecondDeselects()
    {
        ColorPicker picker = Arena.PaintUI().GetComponentInChildren<ColorPicker>();
        // Index 0 behaves like any other, selected on the first tap and -1 on the second; defaults
        // of -1 and 0 keep a missing key from passing.
        picker.PaintTank(0);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerPaint", -1));
        picker.PaintTank(0);
        Assert.Equal(-1, PlayerPrefs.GetInt("PlayerPaint", 0));
    }

    [Fact]
    public void PickerAndPanelHideBeforeTheFirstGame()
    {
        // With no games played, neither the picker nor its panel should be found among the UI's
        // active children.
        PlayerPrefs.SetInt("GamesPlayed", 0);
        GameObject ui = Arena.PaintUI();
        Assert.Null(ui.GetComponentInChildren<ColorPicker>());
        Assert.Null(ui.GetComponentInChildren<ColorPickerPanel>());
    }

    [Fact]
    public void PaintGunMessageShowsOnceNeverTwice()
    {
        // Once one UI has shown the paint gun message, a second UI built later must keep its panel
        // hidden.
        Arena.PaintUI();
        Engine.Play(0.02f);
        GameObject second = Arena.PaintUI();
        Engine.Play(0.02f);
        Assert.False(second.GetComponentInChildren<PaintGunUnlocker>().paintGunPanel.activeSelf);
    }
}
