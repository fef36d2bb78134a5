/*
 * Runs the example from start to end. It seeds Random and builds the managers first, so that the
 * singletons exist, then the four bots and the paint UI. It plays six scenes by calling
 * Engine.Play for set spans of time. Between spans it does the work of physics and animation by
 * sending OnCollisionEnter, OnTriggerStay, Fire, ResetShooting and BlastCoins with SendMessage,
 * and it prints the state the scripts leave behind.
 */
using System;
using UnityEngine;

/// <summary>
/// The start: does the host's part for the scripts in src/. It loads the arena, runs frames through
/// the engine stand-in, delivers the physics, animation and button events that Unity would, and
/// prints what the scripts did. "night" as the first argument loads the night level.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // A fixed seed makes the Random draws, and so the printed positions, repeat from run to
        // run.
        UnityEngine.Random.InitState(7);
        // Saved before anything is built, so any script that reads GamesPlayed sees 1.
        PlayerPrefs.SetInt("GamesPlayed", 1);
        GameManager game = Arena.Managers(args.Length > 0 && args[0] == "night");
        BotTank hard = Arena.Bot("Hard", BotTank.BotType.hard, new Vector3(0, 0, 0), new Color(1, 0, 0), true);
        BotTank medium = Arena.Bot("Medium", BotTank.BotType.medium, new Vector3(8, 0, 0), new Color(0, 1, 0), false);
        BotTank easy = Arena.Bot("Easy", BotTank.BotType.easy, new Vector3(-8, 0, 6), new Color(0, 0, 1), true);
        BotTank training = Arena.Bot("Training", BotTank.BotType.training, new Vector3(0, 0, -9), new Color(1, 1, 0), false);
        GameObject paintUI = Arena.PaintUI();
        BotTank[] bots = { hard, medium, easy, training };

        Console.WriteLine("Arena loaded, night mode " + LevelGenrator.instance.NightModeStatus());
        foreach (BotTank bot in bots)
        {
            Console.WriteLine($"  {bot.tankPrefs.name} ({bot.botSelectedtype}) at {bot.transform.position}");
        }

        game.gameStart = true;
        // One frame of 0.02 s, in which each new component's Start runs.
        Engine.Play(0.02f);
        foreach (BotTank bot in bots)
        {
            MeshRenderer flag = bot.flagMeshRenderer;
            // The flag prints "removed" once its renderer is null or destroyed, because the
            // implicit bool conversion then gives false.
            Console.WriteLine($"  {bot.tankPrefs.name}: paint {bot.customizableObject[0].GetComponent<MeshRenderer>().material.color}, flag {(flag ? flag.materials[0].mainTexture.name : "removed")}, night lights {bot.LightSettings.activeSelf}");
        }

        Console.WriteLine("1. The bots wander and look for each other");
        Engine.Play(4);
        foreach (BotTank bot in bots)
        {
            // Tanks sit under their groups, so the parent's name is the enemy group's name.
            Console.WriteLine($"  {bot.tankPrefs.name} at {bot.transform.position}, enemy in range {(bot.enemyObject ? bot.enemyObject.transform.parent.name : "none")}, crate in range {bot.crateInRange}");
        }
        hard.SetOnEdge();
        Engine.Play(1);
        Console.WriteLine($"  Hard on the edge heads for a remaining block: onEdge {hard.onEdge}, at {hard.transform.position}");
        // Together with the earlier second, this ends 3.1 s after SetOnEdge.
        Engine.Play(2.1f);
        Console.WriteLine($"  3 s later: onEdge {hard.onEdge}");

        Console.WriteLine("2. A crate drops beside Medium");
        Crate crate = Arena.PowerCrate(medium.transform.position + new Vector3(2, 0, 0));
        // PowerCrate left the crate inactive; activating it wakes Crate.
        crate.gameObject.SetActive(true);
        Engine.Play(0.5f);
        Console.WriteLine($"  {crate.selectedCrate} crate at {crate.transform.position}, solid {!crate.GetComponent<Collider>().isTrigger}, Medium sees it {medium.crateInRange}");
        // Delivered by hand because no physics runs; the Collision carries only Medium's object.
        crate.gameObject.SendMessage("OnCollisionEnter", new Collision(medium.gameObject));
        Console.WriteLine($"  Medium touches it: health {medium.health}, level {medium.currentLevel}, heal effect {medium.TankHealEffect.isPlaying}, shield {medium.ShieldObject.activeSelf}, crate active {crate.gameObject.activeSelf}");

        Console.WriteLine("3. Hard's turret sees Medium and fires until it dies");
        BotTurrent turret = hard.GetComponentInChildren<BotTurrent>();
        GameObject target = medium.gameObject;
        // Kept before the loop, while Medium is alive, for the report after its death.
        GameObject coin = medium.tankCoin;
        // The target turns false once Medium's object is destroyed. Destruction takes effect at
        // the end of the frame that requests it, so the loop ends at the next check.
        while (target)
        {
            // Physics reports the tank inside the trigger after each frame's FixedUpdate; the Fire clip's
            // event comes 0.2 s in.
            for (int frame = 0; frame < 10; frame++)
            {
                Engine.Play(0.02f);
                turret.gameObject.SendMessage("OnTriggerStay", target.GetComponent<Collider>());
            }
            // A set Fire trigger means the shot has begun; the host clears it and then sends the
            // clip's Fire event itself.
            if (hard.GetComponent<Animator>().GetBool("Fire"))
            {
                hard.GetComponent<Animator>().ResetTrigger("Fire");
                hard.gameObject.SendMessage("Fire");
                // The first active ShellActivator under Hard's group, since inactive objects are
                // skipped.
                ShellActivator shell = hard.tankPrefs.GetComponentInChildren<ShellActivator>();
                // The yaw Hard's turret should face, printed beside the turret's own yaw for
                // comparison.
                float bearing = Quaternion.LookRotation(target.transform.position - hard.transform.position).eulerAngles.y;
                Console.WriteLine($"  turret yaw {hard.tankTurrent[hard.currentLevel].rotation.eulerAngles.y:F1} (Medium bears {bearing:F1}), shell from {shell.transform.position} at {shell.GetComponent<Rigidbody>().velocity}");
                // The hit goes to Medium: ShellActivator applies its damage, credited to Hard's
                // TankPrefs, and hides the shell.
                shell.gameObject.SendMessage("OnCollisionEnter", new Collision(target));
                hard.gameObject.SendMessage("ResetShooting");
                Console.WriteLine($"  hit: Medium health {medium.health}, fill {medium.tankHealthFill.fillAmount:F2}, tag {target.tag}, layer {target.layer}");
            }
        }
        turret.gameObject.SendMessage("OnTriggerExit", target);
        Console.WriteLine($"  Medium destroyed, coin shown {coin.activeSelf} at {coin.transform.position}; Hard kills {hard.tankPrefs.kills}, level {hard.currentLevel}, tanks left {game.tankList.Count}");
        // Five seconds, 250 frames, before the coin's height and its parent are checked again.
        Engine.Play(5);
        Console.WriteLine($"  5 s later the coin is at y {coin.transform.position.y:F1} and Medium's group is gone: {coin.transform.parent == null}");

        Console.WriteLine("4. Easy takes damage with no killer");
        // Damage with no killer; the kill count and tank list are printed to show whether either
        // changed.
        easy.ApplDamageAfterTime();
        Console.WriteLine($"  Easy health {easy.health}, Hard kills {hard.tankPrefs.kills}, tanks left {game.tankList.Count}");

        Console.WriteLine("5. The chest opens");
        ChestController chest = Arena.Chest(new Vector3(0, 2, 10));
        // ChestMove starts the chest's sequence, and 0.6 s is 30 frames.
        chest.ChestMove();
        Engine.Play(0.6f);
        Console.WriteLine($"  chest at y {chest.transform.position.y:F1}, nav mesh builds {LevelGenrator.instance.navMeshSurface.builds}, fire {chest.fire[0].activeSelf}, fuse {chest.fuse[0].activeSelf}, open {chest.Chest.GetComponent<Animator>().GetBool("open")}");
        chest.Chest.SendMessage("BlastCoins");
        ChestDemo demo = chest.Chest.GetComponent<ChestDemo>();
        Engine.Play(1.2f);
        Console.WriteLine($"  coin lifted to y {demo.Coin.transform.position.y:F1}, spun up to {demo.Coin.GetComponent<Rotator>().speed:F0} deg/s, turned to {demo.Coin.transform.rotation.eulerAngles.y:F0} deg");
        Console.WriteLine($"  coin burst: coin active {demo.Coin.activeSelf}, blast playing {demo.CoinBlast.isPlaying}, win panel {game.winPanel.activeSelf}");
        Engine.Play(1);
        Console.WriteLine($"  1 s later: camera back at {Camera.main.transform.position}, win panel {game.winPanel.activeSelf}");

        Console.WriteLine("6. The paint UI");
        ColorPicker picker = paintUI.GetComponentInChildren<ColorPicker>();
        ColorPickerPanel panel = paintUI.GetComponentInChildren<ColorPickerPanel>();
        Console.WriteLine($"  paint gun message shown {paintUI.GetComponentInChildren<PaintGunUnlocker>().paintGunPanel.activeSelf}, saved {GamePreferences.GetPaintMessage()}");
        // The repeated tap on 2 shows what tapping the paint already chosen does.
        foreach (int paint in new[] { 1, 2, 2 })
        {
            picker.PaintTank(paint);
            Engine.Play(0.2f);
            // Here -1 is both GetInt's default when nothing is saved and the value SetDefaultColor
            // saves.
            Console.WriteLine($"  tap on paint {paint}: saved paint {PlayerPrefs.GetInt("PlayerPaint", -1)}, colour {picker.tankColorImage.color}, button scale {picker.PaintBtns[paint].transform.localScale.x:F1}");
        }
        panel.AddCoins();
        Console.WriteLine($"  paint panel: paint gun shown {panel.paintGun.activeSelf}");
        panel.ActivateTank();
        Console.WriteLine($"  paint panel closed: {!panel.gameObject.activeSelf}");
    }
}
