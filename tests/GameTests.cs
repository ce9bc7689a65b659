/*
 * Exercises the game end to end through the stub engine, driving it only as a player would. The
 * constructor resets the engine and registers the scenes before every test. Each test then loads a
 * scene, feeds mouse buttons, mouse position and the Horizontal axis through Input, and advances
 * time with Engine.Frame or Engine.Run. It then inspects the objects it finds by name or type. The
 * helpers Aim, Release and Shoot turn a drag into the frames the game reads. Parallel runs are
 * switched off because the engine and physics keep static state that every test shares.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one and each test
    /// starts from the engine's reset state with the scenes registered.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        Scenes.Register();
    }

    // Builds the scene at the end of one frame; its Start runs in the next.
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // Tests that need Start to have run, such as the palette, sound and game-over ones, call
        // Engine.Frame once more after Load.
        Engine.Frame();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static AmmoListController AmmoList => Find<AmmoListController>("AmmoList");
    /// <summary>
    /// Hidden shots are included, since the tests check enabled. The tests take the first entry as
    /// the oldest shot and Last as the newest.
    /// </summary>
    static SpriteRenderer[] Shots => Object.FindObjectsOfType<AmmoCollision>().Select(a => a.GetComponent<SpriteRenderer>()).ToArray();
    /// <summary>
    /// A group counts as playing if any AudioSource under it plays. In the stub that holds until
    /// Time.time passes the clip length after Play.
    /// </summary>
    static bool Playing(string group) => GameObject.Find(group).GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying);

    /// <summary>
    /// Presses in one frame at from and moves to to in the next, leaving the button held. Release
    /// lifts it in a third frame.
    /// </summary>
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
        // With the default drag of 3 this presses at (0, 5), drags to (0, 2) and releases, taking
        // three frames in all.
        Aim(0, new Vector2(0, 5), new Vector2(0, 5 - drag));
        Release(0);
    }

    [Fact]
    public void NoShotUntilTheSelectedCooldownIsDoneAndEveryCooldownRuns()
    {
        Load("SampleScene");
        AmmoList.cooldowns = new uint[] { 2 };
        // The list takes the new array in this frame. The test expects Get(1) to report a cooldown
        // of 1.
        Engine.Frame();
        Assert.Equal(1, AmmoList.Get(1).cooldown);

        Shoot();
        Ammo color = AmmoList.selected;
        float left = color.remainingCooldown;
        Assert.True(left > 1.9f);
        Engine.Frame();
        // One frame takes 0.02 s off the cooldown, so a frame is 0.02 s of game time.
        Assert.Equal(left - 0.02f, color.remainingCooldown, 4);
        // The meter grows with the fraction of the 2 s cooldown already spent. For example, with
        // 1.96 s left the width is 1.777 × 0.02 ≈ 0.036.
        Assert.Equal(1.777f * (1 - color.remainingCooldown / 2), GameObject.Find("CooldownMeter").transform.localScale.x, 1);
        Shoot();
        Assert.Single(Shots);

        AmmoList.Get(1).startCooldown();
        // 45 frames are 0.9 s, leaving 0.1 of its 1 s cooldown. A cooldown that isn't selected
        // still runs.
        Engine.Run(45);
        Assert.Equal(0.1f, AmmoList.Get(1).remainingCooldown, 2);

        // About 109 frames, some 2.18 s, have now passed since the first shot, which is past its 2
        // s cooldown.
        Engine.Run(60);
        Assert.True(color.isCooldownDone);
        Shoot();
        Assert.Equal(2, Shots.Length);

        // Selected before Start, and the palette held open so nothing selects again.
        Load("SampleScene");
        AmmoList.Select(0);
        Input.SetMouseButton(1, true);
        Shoot();
        Assert.False(AmmoList.selected.isCooldownDone);
        // 60 frames are 1.2 s, so the test expects the ammo chosen by Select(0) to cool down
        // within that.
        Engine.Run(60);
        Assert.True(AmmoList.selected.isCooldownDone);
    }

    [Fact]
    public void MenuStartLoadsTheGameAndExitQuits()
    {
        Load("MainMenuScene");
        // Click reports whether a button with that name was found. The scene switch shows only
        // after one more frame.
        Assert.True(Scenes.Click("start"));
        Engine.Frame();
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);

        Load("MainMenuScene");
        Scenes.Click("exit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void HoldingTheAxisOrbitsFasterAndLettingGoStops()
    {
        Load("SampleScene");
        Transform player = GameObject.Find("Player").transform;
        Input.SetAxis("Horizontal", 1);
        // Returns how far the player moved in a single frame.
        float Step()
        {
            Vector2 before = player.position;
            Engine.Frame();
            return Vector2.Distance(before, player.position);
        }
        float early = Step();
        Engine.Run(30);
        float late = Step();
        // Holding the axis makes the player accelerate: after 30 frames a step is more than twice
        // the first.
        Assert.True(late > 2 * early);
        Assert.True(player.position.x > 0);
        // The player stays on a circle of radius 3.5, with its up pointing straight out from the
        // centre.
        Assert.Equal(3.5f, player.position.magnitude, 3);
        Assert.Equal(0, Vector3.Angle(player.up, player.position), 1);

        Input.SetAxis("Horizontal", 0);
        float slower = Step();
        // On release of the axis the player slows rather than stopping at once. Within 60 frames,
        // 1.2 s, it stands still.
        Assert.True(slower > 0 && slower < late);
        Engine.Run(60);
        Assert.Equal(0, Step());
    }

    [Fact]
    public void ALeftDragAimsAndReleaseLaunchesTheAmmoOppositeTheDrag()
    {
        Load("SampleScene");
        Aim(0, new Vector2(0, 5), new Vector2(0, 2));
        Assert.True(GameObject.Find("Target").activeSelf);
        // The sights line ends above the player's height of 3.5, opposite the downward drag. The
        // force line ends below it, along the drag.
        Assert.True(Find<LineRenderer>("SightsLine").GetPosition(1).y > 3.5f);
        Assert.True(Find<LineRenderer>("ForceLine").GetPosition(1).y < 3.5f);

        Release(0);
        // The shot is looked up only after one more frame.
        Engine.Frame();
        Rigidbody2D shot = GameObject.Find("Color(Clone)").GetComponent<Rigidbody2D>();
        Assert.True(shot.velocity.y > 1);
        Assert.Equal(0, shot.velocity.x, 3);
        Assert.True(Playing("PaintShoot"));
        Assert.False(AmmoList.selected.isCooldownDone);
        Assert.Null(GameObject.Find("Target"));
    }

    static float LaunchSpeed(float drag)
    {
        // The engine is reset here because one test calls this several times.
        Engine.Reset();
        Load("SampleScene");
        Engine.Frame();
        Shoot(drag);
        Engine.Frame();
        // This relies on the shot being the first Rigidbody2D found.
        return Object.FindObjectsOfType<Rigidbody2D>()[0].velocity.magnitude;
    }

    [Fact]
    public void ALongerDragShootsHarderUpToTargetSize()
    {
        Assert.True(LaunchSpeed(2) < LaunchSpeed(4));
        Assert.True(LaunchSpeed(4) < LaunchSpeed(8));
        // Drags of 8 and 12 give the same speed, so the launch speed is capped at or below a drag
        // of 8.
        Assert.Equal(LaunchSpeed(8), LaunchSpeed(12), 3);
    }

    [Fact]
    public void AfterStackSizeShotsTheOldestIsReused()
    {
        Load("SampleScene");
        GameObject.Find("Player").GetComponent<PlayerController>().stackSize = 2;
        // The frame lets the player take the new stack size. Zero cooldown then allows
        // back-to-back shots.
        Engine.Frame();
        AmmoList.selected.defaultCooldown = 0;
        Shoot();
        Shoot();
        Shoot();
        SpriteRenderer[] shots = Shots;
        Assert.Equal(2, shots.Length);
        // The third shot reuses the oldest object, which was just launched and still sits at the
        // player's height of 3.5. The other shot has flown on.
        Assert.Equal(3.5f, shots[0].transform.position.y);
        Assert.NotEqual(3.5f, shots[1].transform.position.y);
    }

    [Fact]
    public void ARightDragPicksTheAmmoFromThePaletteOnRelease()
    {
        Load("SampleScene");
        Engine.Frame();
        Aim(1, new Vector2(2, 2), new Vector2(2.5f, 0));
        Transform palette = GameObject.Find("Palette").transform;
        Assert.Equal(2, palette.position.x);
        Assert.Equal(240, palette.Find("Selector").eulerAngles.z, 1);
        // A right drag leaves the selection unchanged until the button is released.
        Assert.Equal("Color", AmmoList.selected.prefab.name);

        Release(1);
        Assert.Equal("Lightning", AmmoList.selected.prefab.name);
        Assert.Null(GameObject.Find("Palette"));
    }

    [Fact]
    public void ThePaletteHoldsAtItsPressPointAndSelectFallsBackToTheFirst()
    {
        Load("SampleScene");
        Engine.Frame();
        // A drag of zero length leaves the first ammo, Color, selected.
        Aim(1, new Vector2(1, 1), new Vector2(1, 1));
        Release(1);
        Assert.Equal("Color", AmmoList.selected.prefab.name);
        Aim(1, new Vector2(0, 0), new Vector2(-2, 1));
        Release(1);
        Assert.Equal("Meteor", AmmoList.selected.prefab.name);

        AmmoList.Select(3);
        // The test expects Select(3) to fall back to Color, the first.
        Assert.Equal("Color", AmmoList.selected.prefab.name);
    }

    [Fact]
    public void ProjectilesArePulledTowardThePlanetHarderFurtherOut()
    {
        Load("SampleScene");
        Shoot();
        Rigidbody2D shot = Object.FindObjectsOfType<Rigidbody2D>()[0];
        // Sets the shot at rest at (x, 0), runs one frame and returns the x velocity gained toward
        // the centre.
        float PullAt(float x)
        {
            shot.transform.position = new Vector3(x, 0);
            shot.velocity = Vector2.zero;
            Engine.Frame();
            return shot.velocity.x;
        }
        float near = PullAt(-5);
        Assert.True(near > 0);
        // The pull grows linearly with distance: at -10 it is twice the pull at -5.
        Assert.Equal(2 * near, PullAt(-10), 4);
    }

    [Fact]
    public void AProjectileIsHiddenByThePlayerAMissileOrThreeSecondsOnThePlanet()
    {
        Load("SampleScene");
        // One missile at a time, and only the first kind, since the ratios are 1 and 0.
        Spawner(1, 1, 0);
        Shoot();
        SpriteRenderer shot = Shots[0];
        // The launched shot falls back onto the player, which hides it within 200 frames, or 4 s.
        for (int i = 0; i < 200 && shot.enabled; i++) Engine.Frame();
        Assert.False(shot.enabled);
        Assert.True(Playing("RossHitsHimself"));

        HitAMissile();
        Assert.False(Shots.Last().enabled);
        Assert.True(Playing("PaintHit"));

        Shoot();
        Engine.Frame();
        shot = Shots.Last();
        shot.transform.position = new Vector3(-3.25f, 0);
        shot.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // The shot rests on the planet: 145 frames are 2.9 s and it stays visible, while 155
        // frames, 3.1 s, hide it.
        Engine.Run(145);
        Assert.True(shot.enabled);
        Engine.Run(10);
        Assert.False(shot.enabled);
    }

    [Fact]
    public void ThePlayerIsSparedTheFirstSecondAndOnlyUnbrokenContactRetires()
    {
        Load("SampleScene");
        Shoot();
        SpriteRenderer shot = Shots[0];
        shot.transform.position = new Vector3(0, 6);
        Engine.Frame();
        // Reaching the player within the first second of flight doesn't hide the shot.
        shot.transform.position = new Vector3(0, 3.5f);
        Engine.Frame();
        Assert.True(shot.enabled);

        shot.transform.position = new Vector3(-3.25f, 0);
        shot.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // Two spells of 2 s on the planet, broken by 0.2 s away from it, add up to more than 3 s.
        // The shot survives because no single spell reaches 3 s.
        Engine.Run(100);
        shot.transform.position = new Vector3(-6, 0);
        Engine.Run(10);
        shot.transform.position = new Vector3(-3.25f, 0);
        shot.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Engine.Run(100);
        Assert.True(shot.enabled);
    }

    static MissileSpawner Spawner(int spawnLimit, params int[] ratios)
    {
        var spawner = Find<MissileSpawner>("MissileSpawner");
        // Equal minimum and maximum make a missile spawn every second. The ratios weight which
        // entry of missiles spawns.
        spawner.minFrequency = spawner.maxFrequency = 1;
        spawner.spawnLimit = spawnLimit;
        spawner.ratios = ratios;
        return spawner;
    }

    // Launches a shot and puts it on the first missile once one has spawned.
    static void HitAMissile()
    {
        GameObject missile;
        while ((missile = GameObject.Find("Missile(Clone)")) == null) Engine.Frame();
        // Zero cooldown lets the shot fire even while an earlier shot's cooldown runs.
        AmmoList.selected.defaultCooldown = 0;
        Shoot();
        Shots.Last().transform.position = missile.transform.position;
        // This frame's physics step sees the shot overlap the missile.
        Engine.Frame();
    }

    [Fact]
    public void MissilesSpawnOnceASecondUpToTheLimitByTheirRatios()
    {
        Load("SampleScene");
        Spawner(3, 0, 1);
        // 45 frames are 0.9 s, too early for a spawn, while 55 frames, 1.1 s, bring the first
        // missile. The ratio 0 to 1 makes every missile a Rocket.
        Engine.Run(45);
        Assert.Empty(Object.FindObjectsOfType<MissileNavigation>());
        Engine.Run(10);
        Assert.Single(Object.FindObjectsOfType<MissileNavigation>());
        Engine.Run(200);
        MissileNavigation[] missiles = Object.FindObjectsOfType<MissileNavigation>();
        // After 5.1 s there are still only three, the spawn limit.
        Assert.Equal(3, missiles.Length);
        Assert.All(missiles, m => Assert.Equal("Rocket(Clone)", m.name));
    }

    [Fact]
    public void AMissileRisesTiltsPastRotateAtPercentAndAHitDestroysIt()
    {
        Load("SampleScene");
        Spawner(1, 1, 0);
        Engine.Run(100);
        Transform missile = GameObject.Find("Missile(Clone)").transform;
        // After 2 s the missile is still at height 0 with its trail off. A second later it is past
        // radius 4.5, tilted off that line, and trailing.
        Assert.Equal(0, missile.position.y, 4);
        Assert.False(missile.GetComponent<TrailRenderer>().enabled);
        Engine.Run(50);
        Assert.True(missile.position.magnitude > 4.5f);
        Assert.True(System.Math.Abs(missile.position.y) > 0.01f);
        Assert.True(missile.GetComponent<TrailRenderer>().enabled);

        HitAMissile();
        Assert.Null(GameObject.Find("Missile(Clone)"));
        Assert.True(Playing("HostileProjectileDestroyedSound"));
        Engine.Run(50);
        // With the limit at 1, a new missile appears within a second of the old one being
        // destroyed.
        Assert.NotNull(GameObject.Find("Missile(Clone)"));
    }

    [Fact]
    public void EachHitOnAMissileAddsItsScore()
    {
        Load("SampleScene");
        // The score is set on the missile at index 0 of the spawner, so the missile that spawns
        // adds 5.
        Spawner(1, 1, 0).missiles[0].GetComponent<ScoreAdditor>().scoreToAdd = 5;
        HitAMissile();
        Engine.Frame();
        Assert.Equal("Score: 5", Find<TMPro.TMP_Text>("ScoreText").text);
    }

    [Fact]
    public void TheWatcherDrawsItsConeAndSeeingThePlayerEndsTheGame()
    {
        Load("SampleScene");
        Engine.Run(2);
        Transform watcher = GameObject.Find("Watcher").transform;
        Assert.Equal(359.6f, watcher.eulerAngles.z, 3);
        Vector3[] cone = watcher.GetComponent<MeshFilter>().mesh.vertices;
        // The cone reaches 12 units. Its first and last outer vertices lie 45° either side of up,
        // so it spans 90°.
        Assert.Equal(12, cone[1].magnitude, 3);
        Assert.Equal(45, Vector3.Angle(Vector3.up, cone[1]), 3);
        Assert.Equal(45, Vector3.Angle(Vector3.up, cone[^1]), 3);
        Assert.True(cone[1].x * cone[^1].x < 0);

        watcher.rotation = Quaternion.Euler(0, 0, 180);
        Engine.Frame();
        cone = watcher.GetComponent<MeshFilter>().mesh.vertices;
        // Turned to 180°, the cone's vertex 23 stops at 7 units, short of the 12-unit range.
        Assert.Equal(7, cone[23].magnitude, 1);
        // Within these 11 frames and the one before, 0.24 s in all, seeing the player loads
        // GameOverScene.
        Engine.Run(11);
        Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALaunchedProjectileHidesThePlayerFromTheWatcher()
    {
        Load("SampleScene");
        Shoot();
        Rigidbody2D shot = Object.FindObjectsOfType<Rigidbody2D>()[0];
        GameObject.Find("Watcher").transform.rotation = Quaternion.Euler(0, 0, 180);
        GameObject.Find("Watcher").GetComponent<Rotation>().rotationSpeed = 0;
        // The shot is held at rest at (0, 7) for 15 frames, longer than the 12 that ended the game
        // in the previous test.
        for (int i = 0; i < 15; i++)
        {
            shot.transform.position = new Vector3(0, 7);
            shot.velocity = Vector2.zero;
            Engine.Frame();
        }
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GameOverShowsTheLastScoreAndLeadsToTheMenuOrANewGame()
    {
        Load("SampleScene");
        Engine.Frame();
        GameObject.Find("Player").GetComponent<ScoreCounter>().AddScore(3);
        GameObject.Find("Watcher").transform.rotation = Quaternion.Euler(0, 0, 180);
        Engine.Run(12);
        // The extra frame runs the game-over scene's Start, which writes the score text and plays
        // exactly one sound.
        Engine.Frame();
        Assert.Equal("Score: 3", Find<TMPro.TMP_Text>("Score").text);
        Assert.Single(GameObject.Find("GameOverSounds").GetComponentsInChildren<AudioSource>(), s => s.isPlaying);

        Scenes.Click("menu");
        Engine.Frame();
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Load("GameOverScene");
        Scenes.Click("again");
        Engine.Run(2);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        // Starting again resets the shared score to 0.
        Assert.Equal(0, ScoreInstance.score);
    }

    [Fact]
    public void SoundsPlayARandomClipOfTheirGroupAndDropARepeat()
    {
        Load("SampleScene");
        Engine.Frame();
        Assert.True(Playing("GameStarted"));
        SoundPlayer sounds = Find<SoundPlayer>("SoundPlayer");
        AudioSource[] clips = GameObject.Find("PaintHit").GetComponentsInChildren<AudioSource>();
        sounds.PlayAmmoHitSound("Color(Clone)");
        AudioSource first = clips.Single(c => c.isPlaying);
        float pitch = first.pitch;
        Assert.InRange(pitch, 0.5f, 2.5f);
        // Time doesn't advance between these calls, so started clips keep playing. The first
        // clip's pitch is unchanged, meaning a clip already playing isn't started again.
        for (int i = 0; i < 20; i++) sounds.PlayAmmoHitSound("Color(Clone)");
        Assert.All(clips, c => Assert.True(c.isPlaying));
        Assert.Equal(pitch, first.pitch);

        for (int i = 0; i < 20; i++) sounds.PlaySound(SoundPlayer.SoundType.BrushQuote, 0);
        Assert.False(Playing("BrushQuote"));
        // The second argument acts as a chance: 0 never plays in 20 tries, and 1 plays on the
        // first.
        sounds.PlaySound(SoundPlayer.SoundType.BrushQuote, 1);
        Assert.True(Playing("BrushQuote"));
    }

    [Fact]
    public void EachColorProjectileTakesOneOfTheNineColours()
    {
        Color[] nine = { Color.blue, Color.cyan, Color.gray, Color.green, Color.magenta, Color.red, Color.white, Color.black, Color.yellow };
        Load("SampleScene");
        Engine.Frame();
        AmmoList.selected.defaultCooldown = 0;
        for (int i = 0; i < 10; i++) Shoot();
        Color[] colours = Shots.Select(s => s.color).Distinct().ToArray();
        Assert.All(colours, c => Assert.Contains(c, nine));
        // More than one colour across ten shots means the colour is picked at random.
        Assert.True(colours.Length > 1);
    }
}
