/*
 * Drives bot, crate, chest, paint and coin behaviour through small scenes built by the Scene base,
 * then checks the state left behind. Each test builds its objects with Bot or the Arena helpers
 * and advances simulated time with Engine.Play. It then calls methods or sends Unity messages
 * directly, so each step is checked without waiting for physics or animation. Pickups and shell
 * hits are triggered by passing both objects to Hit rather than by moving them together. Float
 * assertions with a third argument compare to that many decimal places, which leaves room for
 * frame-by-frame motion.
 */
using UnityEngine;
using Xunit;
using static BotTank.BotType;

/// <summary>One test for each job in shared/JOBS.md, in its order.</summary>
public class Jobs : Scene
{
    [Fact]
    public void BotSetUpPaintsFlagsLightsAndPoolsShells()
    {
        // Night mode is switched on before the bots are made, since the flagged bot's light
        // settings are then expected to be active.
        LevelGenrator.instance.nightMode = true;
        BotTank flagged = Bot(hard, 0);
        // The final false argument gives a bot that should end with no flag object, the contrast
        // to the flagged one.
        BotTank plain = Arena.Bot("Plain", easy, new Vector3(5, 0, 0), new Color(0, 1, 0), false);
        // One short frame lets the bots' set-up run before anything is inspected.
        Engine.Play(0.02f);
        Assert.Equal(new Color(1, 0, 0), flagged.customizableObject[1].GetComponent<MeshRenderer>().material.color);
        Assert.True(flagged.flagObject.activeSelf);
        Assert.Equal("Bot 0 flag", flagged.flagMeshRenderer.materials[0].mainTexture.name);
        // Comparing with == goes through Unity's overloaded operator, so an unassigned or a
        // destroyed flag both pass.
        Assert.True(plain.flagObject == null);
        Assert.True(flagged.LightSettings.activeSelf);
        // The tank, its particles, shell prefab and coin, then the three pooled shells.
        Assert.Equal(7, flagged.tankPrefs.transform.childCount);
    }

    [Fact]
    public void EasyAndTrainingBotsWander()
    {
        // The training bot starts at x 40, so each bot is checked against its own start point
        // after one second.
        BotTank easyBot = Bot(easy, 0), trainingBot = Bot(training, 40);
        game.gameStart = true;
        Engine.Play(1);
        Assert.NotEqual(Vector3.zero, easyBot.transform.position);
        Assert.NotEqual(new Vector3(40, 0, 0), trainingBot.transform.position);
    }

    [Fact]
    public void BotFindsTheNearestTankAndCrateInRange()
    {
        BotTank bot = Bot(hard, 0), other = Bot(hard, 6);
        Crate crate = Arena.PowerCrate(new Vector3(0, 0, 5));
        crate.gameObject.SetActive(true);
        // The 3.2 seconds of play give the bot's own searches time to pick up both the tank 6
        // units away and the crate 5 units away.
        Engine.Play(3.2f);
        Assert.Same(other.gameObject, bot.enemyObject);
        Assert.Same(crate.gameObject, bot.crateObject);
        // The other bot, at x 6, is about 7.8 units from the crate at z 5 (the square root of 36 +
        // 25), and that is expected to be out of its crate range.
        Assert.False(other.crateInRange);
    }

    [Fact]
    public void HardBotChasesAnEnemyInRange()
    {
        BotTank bot = Bot(hard, 0), enemy = Bot(easy, 9);
        // The enemy's agent is disabled so it stays at x 9 and the chase has a fixed goal.
        enemy.agent.enabled = false;
        // The target is found by hand before the game starts, so nothing waits on a search.
        bot.FindClosestEnemy();
        game.gameStart = true;
        Engine.Play(1);
        // After one second the bot should be about 4 units along x toward the enemy at 9, with z
        // still near 0, moving straight along the line between them.
        Assert.Equal(4, bot.transform.position.x, 1);
        Assert.Equal(0, bot.transform.position.z, 1);
    }

    [Fact]
    public void TurretAimsFiresAndResets()
    {
        // The enemy sits at x 6, z 6, so the bearing from the origin is atan2(6, 6) = 45 degrees
        // of yaw.
        BotTank bot = Bot(hard, 0), enemy = Bot(hard, 6, 6);
        GameObject turret = bot.GetComponentInChildren<BotTurrent>().gameObject;
        // Five short frames, each followed by a trigger-stay message carrying the enemy's
        // collider, give the turret time to turn onto it.
        for (int frame = 0; frame < 5; frame++)
        {
            Engine.Play(0.02f);
            turret.SendMessage("OnTriggerStay", enemy.GetComponent<Collider>());
        }
        Assert.Equal(45, bot.tankTurrent[0].rotation.eulerAngles.y, 1);
        Assert.True(bot.GetComponent<Animator>().GetBool("Fire"));
        // Fire is sent as a message so the shell launch can be checked at once, without waiting
        // for the animator.
        bot.gameObject.SendMessage("Fire");
        ShellActivator shell = bot.tankPrefs.GetComponentInChildren<ShellActivator>();
        // The launched shell should start at the turret end and travel along the same 45 degree
        // bearing the turret faces.
        Assert.Equal(bot.tankTurrentEnd[0].position, shell.transform.position);
        Assert.Equal(45, Quaternion.LookRotation(shell.GetComponent<Rigidbody>().velocity).eulerAngles.y, 1);
        // Leaving the trigger should, after one frame, turn the turret back to 0 degrees and clear
        // isShooting.
        turret.SendMessage("OnTriggerExit");
        Engine.Play(0.02f);
        Assert.Equal(0, bot.tankTurrent[0].rotation.eulerAngles.y, 1);
        Assert.False(bot.isShooting);
    }

    [Fact]
    public void ShellsKillABotAndCreditTheShooter()
    {
        BotTank shooter = Bot(hard, 0), target = Bot(hard, 8);
        Engine.Play(0.02f);
        // The target fires once first, so it has a shell of its own out; after its death none of
        // its shells may remain under its group.
        target.Fire();
        for (int shot = 1; shot <= 4; shot++)
        {
            shooter.gameObject.SendMessage("Fire");
            ShellActivator shell = shooter.tankPrefs.GetComponentInChildren<ShellActivator>();
            Hit(shell.gameObject, target.gameObject);
            Assert.False(shell.gameObject.activeSelf);
            // Each shell takes a quarter of the bar: after shot 1 the fill is 0.75, and after shot
            // 4 it is 0.
            Assert.Equal(1 - shot * 0.25f, target.tankHealthFill.fillAmount);
        }
        // A fifth 25-point hit, naming the shooter's group as killer, is the one expected to kill.
        target.ApplyDamage(25, shooter.tankPrefs);
        Assert.Equal("DeadTank", target.tag);
        // Layer 15 and the DeadTank tag are what a dead tank is expected to carry.
        Assert.Equal(15, target.gameObject.layer);
        Assert.Null(target.tankPrefs.GetComponentInChildren<ShellActivator>());
        // The coin appears one unit above where the target stood at x 8.
        Assert.Equal(new Vector3(8, 1, 0), target.tankCoin.transform.position);
        Assert.True(target.tankCoin.activeSelf);
        Assert.Equal(1, shooter.tankPrefs.kills);
        // The kill must also raise the shooter to level 1.
        Assert.Equal(1, shooter.currentLevel);
        Assert.DoesNotContain(target.gameObject, game.tankList);
        // One more frame lets the destroy happen, after which Unity's == reports the bot as null.
        Engine.Play(0.02f);
        Assert.True(target == null);
    }

    [Fact]
    public void BotHealsUpgradesAndHoldsItsShield()
    {
        BotTank bot = Bot(hard, 0);
        Engine.Play(0.02f);
        // Health moves from 100 to 40 with 60 damage and no killer, then to 70 with 30 back.
        bot.ApplyDamage(60, null);
        bot.AddHealth(30, true);
        Assert.Equal(70f, bot.health);
        // Upgrading should refill health to 100 at once, while level, scale, speed, visuals and
        // shell damage are checked only after 1.1 seconds.
        bot.UpgradeTank(0);
        Assert.Equal(100f, bot.health);
        Engine.Play(1.1f);
        Assert.Equal(1, bot.currentLevel);
        Assert.Equal(1.2f, bot.transform.localScale.x, 3);
        Assert.Equal(5f, bot.agent.speed);
        Assert.True(bot.upgradeObjects[1].activeSelf);
        // Child 4 of the group is the first pooled shell, after the tank's four other parts, and
        // at level 1 it should deal 35 damage.
        Assert.Equal(35, bot.tankPrefs.transform.GetChild(4).GetComponent<ShellActivator>().damage);
        // The shield is activated twice, four seconds apart; it is still up 8.5 seconds after the
        // first and down at 9.5, so the second activation restarts a lifetime between 4.5 and 5.5
        // seconds.
        bot.ActivateShield();
        Engine.Play(4);
        bot.ActivateShield();
        Engine.Play(4.5f);
        Assert.True(bot.ShieldObject.activeSelf);
        Engine.Play(1);
        Assert.False(bot.ShieldObject.activeSelf);
    }

    [Fact]
    public void CrateDropsVanishesAndHealsTheTankThatTouchesIt()
    {
        BotTank bot = Bot(hard, 0);
        Crate crate = Arena.PowerCrate(new Vector3(2, 0, 0));
        crate.gameObject.SetActive(true);
        Engine.Play(0.5f);
        // Half a second into the drop the crate should be at height 2.89, still falling with a
        // solid collider.
        Assert.Equal(2.89f, crate.transform.position.y, 3);
        Assert.False(crate.GetComponent<Collider>().isTrigger);
        // The child matching selectedCrate is expected to be shown.
        Assert.True(crate.cratesArray[(int)crate.selectedCrate].activeSelf);
        // By 5.5 seconds after activation an untouched crate should have gone.
        Engine.Play(5);
        Assert.False(crate.gameObject.activeSelf);
        crate.gameObject.SetActive(true);
        crate.selectedCrate = Crate.CrateType.health;
        // A health crate adds 30, from 50 to 80, and switches off on pickup.
        bot.health = 50;
        Hit(crate.gameObject, bot.gameObject);
        Assert.Equal(80f, bot.health);
        Assert.False(crate.gameObject.activeSelf);
    }

    [Fact]
    public void DeadTanksCoinFliesThenItsGroupIsRemoved()
    {
        BotTank bot = Bot(easy, 3);
        GameObject coin = bot.tankCoin;
        Engine.Play(0.02f);
        // ApplDamageAfterTime kills the bot with no killer, which starts the coin's flight.
        bot.ApplDamageAfterTime();
        // The coin stays at height 1 for 1.9 seconds, is climbing between 2 and 99 at 3.5 seconds,
        // and reaches 100 by 5.1 seconds, when the bot's whole group and the coin are gone.
        Engine.Play(1.9f);
        Assert.Equal(1, coin.transform.position.y, 3);
        Engine.Play(1.6f);
        Assert.InRange(coin.transform.position.y, 2, 99);
        Engine.Play(1.6f);
        Assert.Equal(100, coin.transform.position.y, 3);
        Assert.True(bot.tankPrefs == null && coin == null);
    }

    [Fact]
    public void ChestOpensAndTheWinPanelFollows()
    {
        // The chest starts two units up, and ChestMove should bring it to the ground within 0.6
        // seconds.
        ChestController chest = Arena.Chest(new Vector3(0, 2, 10));
        ChestDemo demo = chest.Chest.GetComponent<ChestDemo>();
        chest.ChestMove();
        Engine.Play(0.6f);
        Assert.Equal(0, chest.transform.position.y, 3);
        // The landing is expected to rebuild the navmesh exactly once.
        Assert.Equal(1, LevelGenrator.instance.navMeshSurface.builds);
        Assert.False(chest.fire[0].activeSelf);
        Assert.True(chest.fuse[0].activeSelf);
        Assert.True(demo.chestAnim.GetBool("open"));
        // BlastCoins is sent as a message; 1.2 seconds later the coin should have risen to height
        // 3, spun up to speed 3000 and been hidden while its blast effect plays.
        chest.Chest.SendMessage("BlastCoins");
        Engine.Play(1.2f);
        Assert.Equal(3, demo.Coin.transform.position.y, 3);
        Assert.Equal(3000, demo.Coin.GetComponent<Rotator>().speed);
        Assert.False(demo.Coin.activeSelf);
        Assert.True(demo.CoinBlast.isPlaying);
        // The win panel is held back until one more second has passed, when the camera should also
        // sit at (0, 30, -20).
        Assert.False(game.winPanel.activeSelf);
        Engine.Play(1);
        Assert.True(game.winPanel.activeSelf);
        Assert.Equal(new Vector3(0, 30, -20), Camera.main.transform.position);
    }

    [Fact]
    public void PaintPickerSelectsSavesAndShowsThePaint()
    {
        ColorPicker picker = Arena.PaintUI().GetComponentInChildren<ColorPicker>();
        Assert.Equal(new Color(1, 1, 1), picker.tankColorImage.color);
        // Tapping index 2 stores 2 under PlayerPaint, shows blue and scales that button to 1.2;
        // the -1 default makes a missing key fail.
        picker.PaintTank(2);
        Engine.Play(0.2f);
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerPaint", -1));
        Assert.Equal(new Color(0, 0, 1), picker.tankColorImage.color);
        Assert.Equal(1.2f, picker.PaintBtns[2].transform.localScale.x, 3);
        // Turning the picker off and on again should copy the saved paint into game.playerColor.
        picker.gameObject.SetActive(false);
        picker.gameObject.SetActive(true);
        Assert.Equal(new Color(0, 0, 1), game.playerColor);
        // A second tap on the same index deselects: the key holds -1 (the 5 default makes a
        // missing key fail), the swatch returns to white and the button to scale 1.
        picker.PaintTank(2);
        Engine.Play(0.2f);
        Assert.Equal(-1, PlayerPrefs.GetInt("PlayerPaint", 5));
        Assert.Equal(new Color(1, 1, 1), picker.tankColorImage.color);
        Assert.Equal(1, picker.PaintBtns[2].transform.localScale.x, 3);
    }

    [Fact]
    public void PaintPanelShowsTheGunAndCloses()
    {
        ColorPickerPanel panel = Arena.PaintUI().GetComponentInChildren<ColorPickerPanel>();
        // AddCoins should show the paint gun, and ActivateTank should hide the whole panel.
        panel.AddCoins();
        Assert.True(panel.paintGun.activeSelf);
        panel.ActivateTank();
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PaintGunMessageShowsAfterTheFirstGame()
    {
        GameObject ui = Arena.PaintUI();
        // One frame after the UI appears, the unlock message should be up and GamePreferences
        // should report 1 for it.
        Engine.Play(0.02f);
        Assert.True(ui.GetComponentInChildren<PaintGunUnlocker>().paintGunPanel.activeSelf);
        Assert.Equal(1, GamePreferences.GetPaintMessage());
    }

    [Fact]
    public void RotatorSpinsAboutUp()
    {
        Rotator coin = Arena.Chest(Vector3.zero).GetComponentInChildren<Rotator>();
        // At 90 degrees a second, one second of play should turn the coin to 90 degrees of yaw.
        coin.speed = 90;
        Engine.Play(1);
        Assert.Equal(90, coin.transform.rotation.eulerAngles.y, 1);
    }
}
