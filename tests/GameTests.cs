/*
 * Each test builds a scene through Load, steps frames with the static Engine input fields set by
 * hand (axes, mouse, pressed), and asserts on objects found by name, tag or type. Game sets up a
 * play session on top of Load. Shared static state (Engine input, PlayerPrefs kept in
 * playerprefs.txt, the chaser and gunship prefabs) carries over from one test to the next, so each
 * test resets what it reads first: it sets the prefs it depends on before loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// One test for each thing the game does: each loads a scene of the example and runs its
// frames through the stand-in, as the program does. One class, so the tests run one after another.
public class GameTests
{
    /// <summary>
    /// Enemy prefabs taken from the first two spawner waves in Game, so tests can place enemies
    /// after the spawner is gone.
    /// </summary>
    static GameObject chaser, gunship;

    static void Load(string scene)
    {
        // Registers the scenes again, then clears held axes so input from an earlier test does not
        // leak in.
        Scenes.Register();
        Engine.axes.Clear();
        // With orthographicSize 5 the camera maps 60 pixels to a unit: (400, 600) gives x (400 −
        // 400) / 60 = 0 and y (600 − 300) / 60 = 5 units above the camera.
        Engine.mouse = new Vector3(400f, 600f, 0f);
        SceneManager.LoadScene(scene);
        // LoadScene only records the name; the scene is built on the next step.
        Run(1);
    }

    //a game with the chosen ship and, unless waves are wanted, no spawning
    static GameObject Game(string ship, bool waves = false)
    {
        Load("Game");
        var spawner = Object.FindObjectOfType<SpawnManager>();
        // Read before the spawner may be destroyed below.
        chaser = spawner.waves[0].Enemy;
        gunship = spawner.waves[1].Enemy;
        if (!waves) Object.Destroy(spawner.gameObject);
        // Shifts one ship at a time until the player is a clone of the wanted prefab.
        while (Player.name != ship + "(Clone)")
        {
            Manager.Shift();
            Run(1);
        }
        // 45 frames at 0.02 s is 0.9 s of game time before the ship is handed to the test.
        Run(45);
        return Player;
    }

    static void Run(int frames)
    {
        // Unlike the program's Run, this keeps stepping when Engine.quit is set.
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    static bool Until(System.Func<bool> done, int frames = 600)
    {
        // Stops as soon as done holds; the final call also catches a condition that became true on
        // the last allowed step.
        for (int i = 0; i < frames && !done(); i++) Engine.Step();
        return done();
    }

    static void Press(string name)
    {
        // GetButtonDown and GetKeyDown read this set, so one step after adding the name lets the
        // game see the press.
        Engine.pressed.Add(name);
        Run(1);
    }

    /// <summary>
    /// The angle turns about z, so 180 makes the object's up point down the screen.
    /// </summary>
    static GameObject Place(GameObject prefab, float x, float y, float angle = 0f) => Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.Euler(0f, 0f, angle));
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static GameManager Manager => Object.FindObjectOfType<GameManager>();
    static T Part<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static string Shown(string name) => Part<Text>(name).text;
    static Vector2 Size(string name) => Part<Image>(name).rectTransform.sizeDelta;

    [Fact]
    public void MenuShowsTheHighscoreOpensTheSiteLoadsAndQuits()
    {
        PlayerPrefs.SetInt("highscore", 42);
        Load("Menu");
        Assert.Equal("42", Shown("Highscore"));
        // Application.OpenURL writes "open " plus the address to the console, so the output is
        // captured to check it.
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        Object.FindObjectOfType<MainMenu>().website();
        Assert.Contains("http://author-site.example", output.ToString());
        Object.FindObjectOfType<MainMenu>().Quit();
        Assert.True(Engine.quit);
        // Engine.quit is static, so it is set back before the test goes on stepping.
        Engine.quit = false;
        Object.FindObjectOfType<MainMenu>().LoadLevel("Tutorial");
        Run(1);
        Assert.NotNull(Object.FindObjectOfType<TutorialManager>());
    }

    [Fact]
    public void TutorialStepsThroughAndPastItsPanelsThenLeaves()
    {
        Load("Tutorial");
        var tutorial = Object.FindObjectOfType<TutorialManager>();
        for (int i = 0; i < tutorial.panels.Length; i++)
        {
            // Exactly panel i of the first three is active before the i-th NextPanel call.
            Assert.Equal(new[] { i }, Enumerable.Range(0, 3).Where(p => tutorial.panels[p].activeSelf));
            tutorial.NextPanel();
        }
        Assert.DoesNotContain(tutorial.panels, p => p.activeSelf);
        tutorial.LoadScene("Menu");
        Run(1);
        Assert.NotNull(Object.FindObjectOfType<MainMenu>());
    }

    [Fact]
    public void NewGameReplacesThePlacedShipAndSetsTheScreen()
    {
        PlayerPrefs.SetInt("audio", 1);
        PlayerPrefs.SetInt("control", 0);
        Load("Game");
        Run(1);
        Assert.Null(GameObject.Find("Fighter"));
        Assert.EndsWith("(Clone)", Player.name);
        Assert.Equal("0", Shown("Score"));
        // A full bar is 128 wide; later asserts scale from this, e.g. 115.2 is 128 × 0.9.
        Assert.Equal(128f, Size("HealthBar").x);
        // An alpha of 0.2 marks a shift segment as uncharged; the shift test expects it again
        // after firing.
        Assert.Equal(0.2f, Part<Image>("ShiftBit5").color.a);
        Assert.Equal(0.25f, Part<AudioSource>("AudioManager").volume);
        Assert.False(Part<Image>("SoundOff").enabled);
        Assert.True(Part<Image>("SoundOn").enabled);
        Assert.Equal(1f, Part<Text>("Global").color.g);
        Assert.Equal(1f, Part<Text>("Local").color.r);
    }

    [Fact]
    public void ShipFliesOnScreenOrOwnAxesWithinLimitsAndTurnsToTheMouse()
    {
        PlayerPrefs.SetInt("control", 0);
        var ship = Game("Fighter").transform;
        // (700 − 400) / 60 puts the mouse 5 units right of the camera, so the ship turning to it
        // gives up.x = 1.
        Engine.mouse = new Vector3(700f, 300f, 0f);
        Run(1);
        Assert.Equal(1f, ship.up.x, 3);
        Engine.axes["Horizontal"] = 1f;
        Run(100);
        // 100 frames at full Horizontal would go past 6, so the range shows the limit holding.
        Assert.InRange(ship.position.x, 6f, 6.11f);
        Assert.Equal(0f, ship.position.y);
        Engine.axes["Horizontal"] = 0f;
        Engine.axes["Vertical"] = 1f;
        Press("C");
        Run(4);
        Assert.InRange(ship.position.x, 5.4f, 5.6f);
        Assert.Equal(0f, ship.position.y, 3);
        //local control toward the left edge stays inside the limits
        Engine.mouse = new Vector3(0f, 300f, 0f);
        Run(150);
        Assert.True(ship != null);
        Assert.Equal(-6f, ship.position.x, 3);
    }

    [Fact]
    public void Fire1ShootsWithACooldownAndHoldsAPermanentWeapon()
    {
        Game("Fighter");
        Engine.axes["Fire1"] = 1f;
        Run(1);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Assert.Equal(4.4f, Size("WeaponsCDimg").y, 3);
        // The first shot lives through 10 frames alone and a second appears by frame 12, bounding
        // the cooldown between shots.
        Run(9);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Run(2);
        Assert.Equal(2, Object.FindObjectsOfType<Projectile>().Length);

        var lancer = Game("Lancer");
        Engine.axes["Fire1"] = 1f;
        Run(1);
        lancer.transform.position = new Vector3(2f, 1f, 0f);
        Run(10);
        var beam = GameObject.Find("Beam(Clone)");
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        // The beam keeps the ship's x after the ship is moved, so it follows the ship.
        Assert.Equal(2f, beam.transform.position.x, 3);
        Engine.axes["Fire1"] = 0f;
        Run(1);
        Assert.True(beam == null);
    }

    [Fact]
    public void ProjectilesDamageTheirTargetWithCooldownAndDetonate()
    {
        Game("Fighter");
        var enemy = Place(chaser, 0f, 4f, 180f).GetComponent<Character>();
        Engine.axes["Fire1"] = 1f;
        Run(1);
        Engine.axes["Fire1"] = 0f;
        Assert.True(Until(() => enemy.health < 20f));
        // A fall from above 20 straight to 10 shows one projectile hit.
        Assert.Equal(10f, enemy.health);
        Run(1);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());

        Place(gunship.GetComponent<Enemy>().projectile, 0f, 2f, 180f);
        Run(20);
        // The enemy projectile placed 2 units above the player costs a tenth of the bar: 128 × 0.9
        // = 115.2.
        Assert.Equal(115.2f, Size("HealthBar").x, 3);

        Game("Lancer");
        enemy = Place(chaser, 2f, 0f).GetComponent<Character>();
        Engine.axes["Fire1"] = 1f;
        Run(12);
        Assert.Equal(5f, enemy.health);

        Game("Bomber");
        Engine.axes["Fire1"] = 1f;
        Run(1);
        Engine.axes["Fire1"] = 0f;
        Assert.True(Until(() => GameObject.Find("detonation") != null));
        Assert.InRange(GameObject.Find("detonation").transform.position.y, 3f, 3.3f);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void KilledEnemyDiesWithItsEffectAndScoresRammedOneDoesNot()
    {
        Game("Fighter");
        var enemy = Place(chaser, 0f, 4f, 180f);
        Engine.axes["Fire1"] = 1f;
        Assert.True(Until(() => enemy == null));
        Engine.axes["Fire1"] = 0f;
        Assert.NotNull(GameObject.Find("Explosion"));
        Run(10);
        // The shown score counts up over frames instead of jumping, reaching 10 within 30 frames.
        Assert.InRange(int.Parse(Shown("Score")), 1, 9);
        Run(20);
        Assert.Equal("10", Shown("Score"));

        // Placed 0.9 units from the player, the chaser dies on contact; the score stays 10 while
        // the bar loses a tenth.
        enemy = Place(chaser, 0f, 0.9f);
        Run(1);
        Assert.True(enemy == null);
        Run(30);
        Assert.Equal("10", Shown("Score"));
        Assert.Equal(115.2f, Size("HealthBar").x, 3);
    }

    [Fact]
    public void EnemiesChaseTurnStepAsideAndFireWhenInLine()
    {
        Game("Fighter");
        var blocker = Place(chaser, 0f, 2.5f, 180f);
        var ship = Place(gunship, 0f, 5f, 180f).transform;
        Run(1);
        Assert.InRange(System.Math.Abs(ship.position.x), 0.02f, 0.04f);
        Assert.Null(GameObject.Find("Projectile"));
        Assert.True(Until(() => blocker == null));
        Assert.True(Until(() => GameObject.Find("Projectile") != null));
        ship.position = new Vector3(3f, 0f, 0f);
        Run(250);
        // The gunship, moved to (3, 0), ends about 4 units from the origin with up pointing along
        // −x.
        Assert.InRange(ship.position.magnitude, 3.9f, 4.1f);
        Assert.Equal(-1f, ship.up.x, 2);
    }

    [Fact]
    public void WavesComeAtSpawnPointsAndTheGameEndsWhenAllAreSpent()
    {
        Load("Game");
        var spawned = new List<(bool, Vector2, float)>();
        Assert.True(Until(() =>
        {
            foreach (var enemy in Object.FindObjectsOfType<Enemy>().Where(e => e.enabled))
            {
                // Records whether the enemy has a projectile (gunships do, chasers do not), where
                // it appeared and when.
                spawned.Add((enemy.projectile != null, enemy.transform.position, Time.time));
                // Disabling first keeps the Where filter from recording the same enemy again
                // before the Destroy takes effect.
                enemy.enabled = false;
                Object.Destroy(enemy.gameObject);
            }
            return GameObject.Find("GameOverPanel") != null;
        }));
        Assert.Equal(new[] { false, false, false, true, true }, spawned.Select(s => s.Item1));
        // Every spawn point sits at (±5, ±4).
        Assert.All(spawned, s => Assert.Equal(new[] { 5f, 4f }, new[] { System.Math.Abs(s.Item2.x), System.Math.Abs(s.Item2.y) }));
        //waveDelay (1 s) before the next wave's spawn delay (0.5 s)
        Assert.InRange(spawned[3].Item3 - spawned[2].Item3, 1.5f, 1.6f);
    }

    [Fact]
    public void DamageShrinksTheBarAndShakesThenGameOverSavesOnlyAHigherScore()
    {
        PlayerPrefs.SetInt("highscore", 5);
        Game("Fighter");
        // Killing a chaser earns 10 points; the 30 frames let the shown score count up before
        // damage is dealt.
        Place(chaser, 3f, 3f).GetComponent<Character>().Hit(100f);
        Run(30);
        Manager.DamagePlayer(30f);
        Run(1);
        // 30 damage leaves 128 × 0.7 = 89.6.
        Assert.Equal(89.6f, Size("HealthBar").x, 3);
        Assert.NotEqual(0f, Camera.main.transform.position.x);
        Manager.DamagePlayer(70f);
        Run(1);
        Assert.Equal(0f, Size("HealthBar").x);
        Assert.NotNull(GameObject.Find("Explosion"));
        // The 30 and 70 damage add to 100 and empty the bar, ending the game.
        Assert.Equal("Score: 10", Shown("GoScore"));
        Assert.Equal("Highscore: 10", Shown("GoHighscore"));

        Game("Fighter");
        Manager.DamagePlayer(100f);
        Run(1);
        Assert.Equal("Score: 0", Shown("GoScore"));
        // A score of 0 does not replace the saved 10, while the first game's 10 did replace the 5
        // set above.
        Assert.Equal("Highscore: 10", Shown("GoHighscore"));
        Assert.Equal(10, PlayerPrefs.GetInt("highscore", 0));
    }

    [Fact]
    public void ShiftDriveChargesFiresOnFire2OrByItselfAndSwapsTheShip()
    {
        var ship = Game("Fighter");
        Engine.axes["Fire2"] = 1f;
        Run(10);
        // Ten frames of Fire2 before the drive is charged leave the same ship in place.
        Assert.Same(ship, Player);
        Engine.axes["Fire2"] = 0f;
        Assert.True(Until(() => Part<Image>("ShiftBit1").color.r > 0.27f));
        Assert.Equal(1f, Part<Image>("ShiftBit4").color.a, 3);
        var enemy = Place(chaser, 2f, 0f);
        Engine.axes["Fire2"] = 1f;
        Run(1);
        Engine.axes["Fire2"] = 0f;
        Assert.NotNull(GameObject.Find("ShiftExplosion"));
        Assert.Equal(0.2f, Part<Image>("ShiftBit1").color.a);
        Run(1);
        Assert.NotEqual(0f, Camera.main.transform.position.x);
        Run(60);
        // Within 60 frames after firing, the old ship is replaced and the nearby chaser is killed,
        // scoring 10.
        Assert.True(ship == null);
        Assert.NotNull(Player);
        Assert.True(enemy == null);
        Assert.Equal("10", Shown("Score"));
        ship = Player;
        // 420 frames is 8.4 s with no shift; the drive then swaps the ship by itself within 40
        // more frames.
        Run(420);
        Assert.Same(ship, Player);
        Assert.True(Until(() => ship == null, 40));
    }

    [Fact]
    public void PauseFreezesTheGameAndResumes()
    {
        Game("Fighter", true);
        Engine.axes["Fire1"] = 1f;
        Engine.axes["Horizontal"] = 1f;
        Run(70);
        // A snapshot of every object's name, position and scale, compared as one string to tell a
        // frozen scene from a running one.
        string Scene() => string.Join(";", Engine.Objects().Select(o => o.name + o.transform.position.x + "," + o.transform.position.y + "," + o.transform.localScale.x));
        Press("Pause");
        string paused = Scene();
        Assert.NotNull(GameObject.Find("PausePanel"));
        Assert.Equal("enabled", Shown("PauseIndicator"));
        Run(100);
        // Held Fire1 and Horizontal change nothing over 100 paused frames.
        Assert.Equal(paused, Scene());
        Press("Cancel");
        Assert.Null(GameObject.Find("PausePanel"));
        Run(1);
        Assert.NotEqual(paused, Scene());
        Press("Pause");
        Manager.Resume();
        Run(1);
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.Equal("disabled", Shown("PauseIndicator"));
        //no pause after game over: the game stays frozen
        Manager.GameOver();
        Press("Pause");
        // After GameOver a Pause press does not re-enable the player.
        Assert.False(Object.FindObjectOfType<Player>().enabled);
    }

    [Fact]
    public void MTogglesSoundAndTheChoiceIsKept()
    {
        PlayerPrefs.SetInt("audio", 1);
        Load("Game");
        Press("M");
        Assert.Equal(0f, Part<AudioSource>("AudioManager").volume);
        Assert.True(Part<Image>("SoundOff").enabled);
        Assert.False(Part<Image>("SoundOn").enabled);
        // Reloading the scene reads the stored audio choice, so the sound stays off.
        Load("Game");
        Assert.Equal(0f, Part<AudioSource>("AudioManager").volume);
        Assert.True(Part<Image>("SoundOff").enabled);
        Press("M");
        Assert.Equal(0.25f, Part<AudioSource>("AudioManager").volume);
        Assert.True(Part<Image>("SoundOn").enabled);
    }

    [Fact]
    public void CSwitchesControlAndTheChoiceIsKept()
    {
        PlayerPrefs.SetInt("control", 0);
        Load("Game");
        Press("C");
        Assert.Equal(1f, Part<Text>("Local").color.g);
        Assert.Equal(1f, Part<Text>("Global").color.r);
        Load("Game");
        Assert.Equal(1f, Part<Text>("Local").color.g);
        Press("C");
        Assert.Equal(1f, Part<Text>("Global").color.g);
        // The default of 1 passed here means the 0 must come from the stored value.
        Assert.Equal(0, PlayerPrefs.GetInt("control", 1));
    }

    [Fact]
    public void MusicPlaysARandomTrackWheneverNoneIsPlayingUntilGameOver()
    {
        Game("Fighter");
        var music = Part<AudioSource>("AudioManager");
        Assert.Contains(music.clip.name, new[] { "Track1", "Track2" });
        Assert.InRange(music.pitch, 0.95f, 1.05f);
        // One frame past the first clip's length in 50 fps frames; isPlaying still true means
        // another track was started.
        Run((int)(music.clip.length * 50f) + 1);
        Assert.True(music.isPlaying);
        Manager.GameOver();
        // 4501 frames is just over 90 s of game time.
        Run(4501);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void CloudsTakeARandomPlaceTintAndTurn()
    {
        Load("Game");
        var clouds = Object.FindObjectsOfType<Cloud>();
        Assert.Equal(3, clouds.Length);
        Assert.NotEqual(clouds[0].transform.position.x, clouds[1].transform.position.x);
        foreach (var cloud in clouds)
        {
            Assert.InRange(cloud.transform.position.x, -6f, 6f);
            Assert.InRange(cloud.transform.position.y, -4f, 4f);
            var color = cloud.GetComponent<SpriteRenderer>().color;
            // Each colour channel is one of two values, and alpha lies in 0.5 to 0.7.
            Assert.All(new[] { color.r, color.g, color.b }, c => Assert.Contains(c, new[] { 0.67f, 1f }));
            Assert.InRange(color.a, 0.5f, 0.7f);
        }
        Assert.NotEqual(clouds[0].transform.up.x, clouds[1].transform.up.x);
    }

    [Fact]
    public void DeathZoneDestroysWhateverEntersIt()
    {
        Game("Fighter");
        // x = 6.6 lies past the ship's 6-unit limit; the chaser is gone one frame after it is
        // placed there.
        var enemy = Place(chaser, 6.6f, 0f);
        Run(1);
        Assert.True(enemy == null);
        Engine.axes["Fire1"] = 1f;
        Run(1);
        Engine.axes["Fire1"] = 0f;
        // A fired projectile reaches the zone and is removed within 100 frames, 2 s.
        Assert.True(Until(() => Object.FindObjectOfType<Projectile>() == null, 100));
    }

    [Fact]
    public void AfterAGameLoadLevelRetriesOrGoesBackToTheNewHighscore()
    {
        PlayerPrefs.SetInt("highscore", 0);
        Game("Fighter");
        Place(chaser, 3f, 3f).GetComponent<Character>().Hit(100f);
        Manager.DamagePlayer(100f);
        // Retrying reloads the game with the score back at 0 and the game-over panel gone.
        Manager.LoadLevel("Game");
        Run(1);
        Assert.Null(GameObject.Find("GameOverPanel"));
        Assert.Equal("0", Shown("Score"));
        Manager.DamagePlayer(100f);
        Manager.LoadLevel("Menu");
        Run(1);
        // The menu shows the 10 saved from the first game.
        Assert.Equal("10", Shown("Highscore"));
    }
}
