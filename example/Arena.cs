/*
 * Builds the example's objects for Program to drive. Root makes a parentless inactive object, and
 * the Child helpers hang named objects under it. Each builder fills the scripts' fields before its
 * root is activated, so Awake and OnEnable already see their references. Managers must run first:
 * its activation sets GameManager.instance and LevelGenrator.instance, which Bot and PowerCrate
 * use to register tanks and crates. PowerCrate alone leaves its root inactive for the caller to
 * switch on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The arena's objects as a scene would hold them, built in code: each is built inactive, its
/// inspector fields filled, then activated, as a prefab is.
/// </summary>
public static class Arena
{
    /// <summary>
    /// Starting inactive keeps every component added later from waking until the builder activates
    /// the root. With no parent, the position set here is a world position.
    /// </summary>
    static GameObject Root(string name, Vector3 position)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.transform.position = position;
        return root;
    }

    static GameObject Child(GameObject parent, string name, bool active = true, Vector3 position = default)
    {
        GameObject child = new GameObject(name);
        // Under an inactive root this only records the object's own flag. An object made with
        // active false stays asleep after the root wakes, until something activates it directly.
        child.SetActive(active);
        child.transform.parent = parent.transform;
        // Set after parenting, because assigning transform.parent keeps the world position and
        // would rewrite an offset set earlier.
        child.transform.localPosition = position;
        return child;
    }

    static T Child<T>(GameObject parent, string name, bool active = true) where T : Component, new()
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    /// <summary>The GameManager, the LevelGenrator, the main camera and the RemainingBlocks.</summary>
    public static GameManager Managers(bool nightMode)
    {
        GameObject root = Root("Managers", Vector3.zero);
        GameManager game = root.AddComponent<GameManager>();
        game.winPanel = Child(root, "Win panel", false);
        game.defaultColor = new Color(1, 1, 1);
        LevelGenrator level = root.AddComponent<LevelGenrator>();
        level.nightMode = nightMode;
        // LevelGenrator.NavMeshReresh rebuilds through this surface on the same object.
        level.navMeshSurface = root.AddComponent<NavMeshSurface>();

        // Tagged MainCamera so that Camera.main finds it, 30 up and 20 back from the origin.
        GameObject camera = Child(root, "Main Camera", true, new Vector3(0, 30, -20));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject blocks = Child(root, "RemainingBlocks");
        blocks.tag = "RemainingBlocks";
        // Three blocks 20 apart in a row at z 20: i = 0, 1, 2 gives x = -20, 0, 20.
        for (int i = 0; i < 3; i++)
        {
            Child(blocks, "Block " + i, true, new Vector3(-20 + 20 * i, 0, 20));
        }

        // Wakes GameManager and LevelGenrator, which sets their static instance fields. Bot and
        // PowerCrate call GameManager.instance, so they need this to have run.
        root.SetActive(true);
        return game;
    }

    /// <summary>A bot tank's group: TankPrefs on the parent, the tank, its shell prefab and its coin.</summary>
    public static BotTank Bot(string name, BotTank.BotType type, Vector3 position, Color color, bool flagHolder)
    {
        // TankPrefs sits on the group so that the shell and coin, both children of the group, can
        // reach it; ShellActivator credits damage to transform.parent's TankPrefs.
        GameObject group = Root(name, position);
        TankPrefs prefs = group.AddComponent<TankPrefs>();
        prefs.tankColor = color;
        prefs.flagHolder = flagHolder;
        prefs.tankFlag = new Texture { name = name + " flag" };

        GameObject tank = Child(group, name + " tank");
        // ShellActivator damages only objects tagged Tanks that carry a BotTank.
        tank.tag = "Tanks";
        tank.AddComponent<Rigidbody>();
        tank.AddComponent<BoxCollider>();
        tank.AddComponent<Animator>();
        BotTank bot = tank.AddComponent<BotTank>();
        bot.tankPrefs = prefs;
        bot.botSelectedtype = type;
        bot.agent = tank.AddComponent<NavMeshAgent>();
        bot.agent.speed = 4;
        bot.wanderRadius = 15;
        bot.attackRange = 100;
        bot.crateRange = 64;
        bot.followRate = 2;
        bot.remainingBlocksPositions = new List<Vector3>();
        bot.speedShell = 500;
        bot.shieldTime = 5;
        bot.shellPoolerAmount = 3;
        // Each upgrade array below has three entries, so indexes 0 through upgradeLevel 2 are
        // valid; Program reads tankTurrent[currentLevel].
        bot.upgradeLevel = 2;
        bot.upgradeSizes = new[] { 1f, 1.2f, 1.4f };
        bot.upgradeTankSpeed = new[] { 4f, 5f, 6f };
        bot.upgradeObjects = new GameObject[3];
        bot.tankTurrent = new Transform[3];
        bot.tankTurrentEnd = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Only the level 0 object starts active. Each turret sits 1 up in its level object,
            // and its end sits 2 + i forward: 2, 3 and 4 units for levels 0, 1 and 2.
            bot.upgradeObjects[i] = Child(tank, "Level " + i, i == 0);
            bot.tankTurrent[i] = Child(bot.upgradeObjects[i], "Turret", true, Vector3.up).transform;
            bot.tankTurrentEnd[i] = Child(bot.tankTurrent[i].gameObject, "Turret end", true, Vector3.forward * (2 + i)).transform;
        }

        bot.customizableObject = new[] { Child<MeshRenderer>(tank, "Body").transform, Child<MeshRenderer>(tank, "Tracks").transform };
        bot.flagObject = Child(tank, "Flag", false);
        bot.flagMeshRenderer = bot.flagObject.AddComponent<MeshRenderer>();
        bot.LightSettings = Child(tank, "Night lights", false);
        bot.shellParticles = Child(tank, "Shell particles");
        // Only under the level 0 turret end.
        bot.turrentParticles = Child<ParticleSystem>(bot.tankTurrentEnd[0].gameObject, "Turret particles");
        bot.TankUpgradeEffect = Child<ParticleSystem>(tank, "Upgrade effect");
        bot.TankHealEffect = Child<ParticleSystem>(tank, "Heal effect");
        bot.TankDestroyParticles = Child(group, "Destroy particles", true, Vector3.up).AddComponent<ParticleSystem>();
        bot.tankHealthFill = Child<Image>(tank, "Health fill");
        bot.radar = Child(tank, "Radar");
        bot.TankSmoke = Child(tank, "Smoke", false);
        bot.ShieldObject = Child(tank, "Shield", false);

        BotTurrent turret = Child<BotTurrent>(tank, "Turret trigger");
        turret.botTank = bot;
        turret.tankPrefs = prefs;
        // A trigger, matching the OnTriggerStay and OnTriggerExit messages that Program sends to
        // this object.
        turret.gameObject.AddComponent<BoxCollider>().isTrigger = true;

        // Kept inactive under the group, so a ShellActivator here finds its TankPrefs through its
        // parent.
        bot.shell = Child(group, "Shell", false);
        bot.shell.AddComponent<Rigidbody>().isKinematic = true;
        bot.shell.AddComponent<ShellActivator>();
        bot.tankCoin = Child(group, "Coin", false);
        bot.tankCoin.AddComponent<CoinDrop>();

        // Wakes the group and its active children; objects made with active false, such as the
        // flag, shield, shell and coin, stay asleep.
        group.SetActive(true);
        // The tank object is listed, not its group; TankPrefs.AddKills removes the killed tank
        // from this list.
        GameManager.instance.tankList.Add(tank);
        return bot;
    }

    /// <summary>A crate parked at y=70 and listed in crateList; enabling it drops it at x, z.</summary>
    public static Crate PowerCrate(Vector3 position)
    {
        // Parked at y 70 above x, z and left inactive; the caller activates it, as Program does,
        // and that wakes Crate.
        GameObject root = Root("Crate", new Vector3(position.x, 70, position.z));
        Crate crate = root.AddComponent<Crate>();
        root.AddComponent<Rigidbody>().isKinematic = true;
        // Starts as a trigger; Program later reports the crate as solid once isTrigger is false.
        root.AddComponent<BoxCollider>().isTrigger = true;
        crate.cratesArray = new[] { Child(root, "Health", false), Child(root, "Upgrade", false), Child(root, "Shield", false) };
        crate.healthBonus = 30;
        crate.secondsToVanish = 5;
        crate.CrateDust = Child(root, "Dust", false);
        crate.LightSettings = Child(root, "Night lights", false);
        crate.miniMap = Child(root, "Minimap", false);
        crate.crateParticles = Child(root, "Particles", false);
        // Registered while still inactive, and needs GameManager.instance from Managers.
        GameManager.instance.crateList.Add(root);
        return crate;
    }

    /// <summary>The chest with its fire and fuse, and its coin that spins and bursts.</summary>
    public static ChestController Chest(Vector3 position)
    {
        GameObject root = Root("Chest group", position);
        ChestController controller = root.AddComponent<ChestController>();
        controller.fire = new[] { Child(root, "Fire") };
        controller.fuse = new[] { Child(root, "Fuse", false) };
        controller.Chest = Child(root, "Chest");
        controller.Chest.AddComponent<Animator>();
        ChestDemo demo = controller.Chest.AddComponent<ChestDemo>();
        // The coin starts 1 unit above the chest, and its blast particles start hidden.
        demo.Coin = Child(controller.Chest, "Coin", true, Vector3.up);
        demo.Coin.AddComponent<Rotator>();
        demo.CoinBlast = Child<ParticleSystem>(controller.Chest, "Coin blast", false);
        root.SetActive(true);
        return controller;
    }

    /// <summary>The paint UI: the ColorPicker, the ColorPickerPanel and the PaintGunUnlocker.</summary>
    public static GameObject PaintUI()
    {
        GameObject canvas = Root("Canvas", Vector3.zero);
        ColorPicker picker = Child<ColorPicker>(canvas, "Color picker");
        // PlayerColor and PaintBtns line up by index (0 red, 1 green, 2 blue); Program passes that
        // index to PaintTank and reads PaintBtns[paint].
        picker.PlayerColor = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        picker.PaintBtns = new[] { Child(picker.gameObject, "Red"), Child(picker.gameObject, "Green"), Child(picker.gameObject, "Blue") };
        // White, like GameManager's defaultColor, which SetDefaultColor saves as paint -1.
        picker.DefaultColor = new Color(1, 1, 1);
        picker.tankColorImage = Child<Image>(canvas, "Tank colour");
        ColorPickerPanel panel = Child<ColorPickerPanel>(canvas, "Paint panel");
        panel.paintGun = Child(panel.gameObject, "Paint gun", false);
        Child<PaintGunUnlocker>(canvas, "Paint gun unlocker").paintGunPanel = Child(canvas, "Paint gun message", false);
        canvas.SetActive(true);
        return canvas;
    }
}
