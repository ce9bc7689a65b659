using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        Scenes.Register();
    }

    // Builds the scene at the end of one frame; its Start runs in the next.
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static AmmoListController AmmoList => Find<AmmoListController>("AmmoList");
    static SpriteRenderer[] Shots => Object.FindObjectsOfType<AmmoCollision>().Select(a => a.GetComponent<SpriteRenderer>()).ToArray();
    static bool Playing(string group) => GameObject.Find(group).GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying);

    static void Aim(int button, Vector2 from, Vector2 to)
    {
        Input.mousePosition = from;
        Input.SetMouseButton(button, true);
        Engine.Frame();
        Input.mousePosition = to;
        Engine.Frame();
    }

    static void Release(int button)
    {
        Input.SetMouseButton(button, false);
        Engine.Frame();
    }

    // A left drag down from above the player launches upward.
    static void Shoot(float drag = 3)
    {
        Aim(0, new Vector2(0, 5), new Vector2(0, 5 - drag));
        Release(0);
    }

    [Fact]
    public void NoShotUntilTheSelectedCooldownIsDoneAndEveryCooldownRuns()
    {
        Load("SampleScene");
        AmmoList.cooldowns = new uint[] { 2 };
        Engine.Frame();
        Assert.Equal(1, AmmoList.Get(1).cooldown);

        Shoot();
        Ammo color = AmmoList.selected;
        float left = color.remainingCooldown;
        Assert.True(left > 1.9f);
        Engine.Frame();
        Assert.Equal(left - 0.02f, color.remainingCooldown, 4);
        Shoot();
        Assert.Single(Shots);

        AmmoList.Get(1).startCooldown();
        Engine.Run(45);
        Assert.Equal(0.1f, AmmoList.Get(1).remainingCooldown, 2);
        Assert.Equal(1.777f * (1 - color.remainingCooldown / 2), GameObject.Find("CooldownMeter").transform.localScale.x, 1);

        Engine.Run(60);
        Assert.True(color.isCooldownDone);
        Shoot();
        Assert.Equal(2, Shots.Length);
    }
}
