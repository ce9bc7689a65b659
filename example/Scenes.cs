/*
 * Register maps scene names to builder methods, which SceneManager runs in place of a saved scene
 * whenever that scene loads. A builder creates objects through Add, sets their fields as an
 * inspector would and links them directly, such as the score text to the player. Ammo and Missile
 * make prefabs, which stay out of the scene until they are instantiated. Click maps the active
 * scene and a button name to a SceneLoader call.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the editor's part: the project's layers, the build settings, and each scene's objects made
/// in code when the scene loads.
/// </summary>
public static class Scenes
{
    public const int ObstacleLayer = 6, PlayerLayer = 7;

    /// <summary>
    /// This must run before the first LoadScene, which throws for a scene name not added here.
    /// </summary>
    public static void Register()
    {
        LayerMask.SetLayerName(ObstacleLayer, "Obstacle");
        LayerMask.SetLayerName(PlayerLayer, "Player");
        SceneManager.AddToBuild("MainMenuScene", MainMenu);
        SceneManager.AddToBuild("SampleScene", Game);
        SceneManager.AddToBuild("GameOverScene", GameOver);
    }

    /// <summary>
    /// A button of the loaded scene, as its onClick calls the scene's SceneLoader.
    /// </summary>
    public static bool Click(string button)
    {
        // First throws when the active scene has no SceneLoader, and every builder below adds one.
        SceneLoader loader = Object.FindObjectsOfType<SceneLoader>().First();
        // The key joins the scene and the button, e.g. "GameOverScene again". Any other pair, such
        // as start on the game-over screen, returns false and loads nothing.
        switch (SceneManager.GetActiveScene().name + " " + button)
        {
            case "MainMenuScene start": loader.LoadGameScene(); return true;
            case "MainMenuScene exit": loader.ExitGame(); return true;
            case "GameOverScene menu": loader.LoadMenuScene(); return true;
            case "GameOverScene again": loader.LoadGameScene(); return true;
        }
        return false;
    }

    /// <summary>
    /// The position is set before the parent, and a Transform keeps its world position, so the
    /// given position is where the object ends up.
    /// </summary>
    static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    // A container of clips, each an AudioSource on a child.
    static GameObject Sounds(string name, Transform parent, int clips)
    {
        var container = new GameObject(name);
        container.transform.parent = parent;
        // Clips are named after the container plus their index, e.g. GameOverSounds0 to
        // GameOverSounds2, and each gets a clipLength of 1.5.
        for (int i = 0; i < clips; i++) Add<AudioSource>(name + i, default, container.transform).clipLength = 1.5f;
        return container;
    }

    static void MainMenu()
    {
        Add<SceneLoader>("Menu");
    }

    static void GameOver()
    {
        Add<TMP_Text>("Score").gameObject.AddComponent<GameOverScore>();
        var soundPlayer = Add<GameOverSoundPlayer>("GameOverSoundPlayer");
        soundPlayer.soundContainer = Sounds("GameOverSounds", soundPlayer.transform, 3);
        Add<SceneLoader>("Buttons");
    }

    static void Game()
    {
        Add<Camera>("Main Camera", new Vector3(0, 0, -10)).gameObject.tag = "MainCamera";
        var planet = Add<CircleCollider2D>("Planet");
        planet.radius = 3;
        planet.gameObject.tag = "Planet";
        // Putting the planet on the Obstacle layer lets the watcher's obstacle mask, 1 <<
        // ObstacleLayer, match it.
        planet.gameObject.layer = ObstacleLayer;
        // Only its scale, 12 by 12, is set, and it has no component besides its Transform.
        new GameObject("Orbit").transform.localScale = new Vector3(12, 12, 1);

        var soundPlayer = Add<SoundPlayer>("SoundPlayer");
        // Every public GameObject field of SoundPlayer gets a two-clip container named after the
        // field without "Container", so a field xContainer would get clips x0 and x1.
        foreach (var container in typeof(SoundPlayer).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            container.SetValue(soundPlayer, Sounds(container.Name.Replace("Container", ""), soundPlayer.transform, 2));
        Add<MusicPlayer>("MusicPlayer");

        var space = Add<SceneLoader>("Space");
        var spawner = Add<MissileSpawner>("MissileSpawner", new Vector3(3, 0), space.transform);
        spawner.transform.rotation = Quaternion.Euler(0, 0, -90);
        // ratios has one entry per missile prefab in the same order: 3 for Missile and 1 for
        // Rocket.
        spawner.missiles = new[] { Missile("Missile", 1, false), Missile("Rocket", 1.5f, true) };
        spawner.ratios = new[] { 3, 1 };
        spawner.minFrequency = 0.3f;
        spawner.maxFrequency = 0.9f;
        spawner.spawnLimit = 4;

        // At y 3.5, the player sits half a unit above the planet's radius of 3.
        var player = Add<PlayerController>("Player", new Vector3(0, 3.5f));
        player.maxForce = 300;
        player.gameObject.layer = PlayerLayer;
        player.gameObject.AddComponent<ScoreCounter>();
        player.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        Add<LineRenderer>("ForceLine", default, player.transform);
        Add<LineRenderer>("SightsLine", default, player.transform);
        // The target and the palette stay hidden until the player aims or opens it.
        Add<SpriteRenderer>("Target", default, player.transform).gameObject.SetActive(false);
        var palette = Add<SpriteRenderer>("Palette", default, player.transform).gameObject;
        Add<SpriteRenderer>("Selector", default, palette.transform);
        palette.SetActive(false);
        var ammoList = Add<AmmoListController>("AmmoList", default, player.transform);
        // These are three ammo prefabs with one cooldown each (1, 2 and 3), and only Color gets a
        // ColorChanger.
        ammoList.ammos = new[] { Ammo("Color"), Ammo("Lightning"), Ammo("Meteor") };
        ammoList.ammos[0].AddComponent<ColorChanger>();
        ammoList.cooldowns = new uint[] { 1, 2, 3 };
        player.cooldownMeter = Add<SpriteRenderer>("CooldownMeter", new Vector3(-4, -5)).gameObject;
        Add<TMP_Text>("ScoreText", new Vector3(-4, 5)).gameObject.AddComponent<ScoreWriter>().scoreHolder = player.gameObject;

        var watcher = Add<FieldOfView>("Watcher", new Vector3(0, 10));
        watcher.angle = 90;
        watcher.radius = 12;
        watcher.meshResolution = 0.5f;
        // The mask 1 << 7 = 128 selects the Player layer, and 1 << 6 = 64 selects the Obstacle
        // layer the planet is on.
        watcher.targetLayerMask = 1 << PlayerLayer;
        watcher.obstacleLayerMask = 1 << ObstacleLayer;
        watcher.viewMeshFilter = watcher.gameObject.AddComponent<MeshFilter>();
        watcher.gameObject.AddComponent<Rotation>().rotationSpeed = 0.2f;
    }

    /// <summary>
    /// The Ammo tag is what Show filters shots by, and as a prefab the object stays out of
    /// FindObjectsOfType until it is instantiated.
    /// </summary>
    static GameObject Ammo(string name)
    {
        var ammo = GameObject.Prefab(name);
        ammo.tag = "Ammo";
        ammo.AddComponent<SpriteRenderer>();
        ammo.AddComponent<Rigidbody2D>();
        ammo.AddComponent<CircleCollider2D>().radius = 0.25f;
        ammo.AddComponent<AmmoCollision>();
        ammo.AddComponent<Gravity>();
        return ammo;
    }

    static GameObject Missile(string name, float speed, bool rotateSprite)
    {
        var missile = GameObject.Prefab(name);
        missile.tag = "Missile";
        var navigation = missile.AddComponent<MissileNavigation>();
        navigation.speed = speed;
        navigation.rotateAtPercent = 0.5f;
        navigation.rotateSprite = rotateSprite;
        missile.AddComponent<ScoreAdditor>();
        // The trail starts disabled, and Show reports it as on or off.
        missile.AddComponent<TrailRenderer>().enabled = false;
        var circle = missile.AddComponent<CircleCollider2D>();
        circle.radius = 0.3f;
        circle.isTrigger = true;
        return missile;
    }
}
