using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a cleared scene with the arena's managers and one game played.</summary>
public abstract class Scene
{
    protected readonly GameManager game;

    protected Scene()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("GamesPlayed", 1);
        game = Arena.Managers(false);
    }

    protected static BotTank Bot(BotTank.BotType type, float x, float z = 0)
    {
        return Arena.Bot("Bot " + x, type, new Vector3(x, 0, z), new Color(1, 0, 0), true);
    }

    protected static void Hit(GameObject target, GameObject by)
    {
        target.SendMessage("OnCollisionEnter", new Collision(by));
    }
}
