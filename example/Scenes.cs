/*
 * Register maps each scene name to a builder, and Engine.Step calls that builder at the start of a
 * frame, after the previous scene's objects are marked gone. Each builder makes objects through
 * the helpers below and sets the public fields of the scripts on them. Objects from Engine.Prefab
 * stay out of the scene as templates for Instantiate, while objects made with new GameObject join
 * it at once. Game builds its prefabs first because the ships, the foes and GameManager take them
 * as arguments.
 */
using UnityEngine;
using UnityEngine.UI;

// The three scenes as Unity's scene and prefab files would hold them:
// the objects, their parts and the values set in the editor. The scripts do the rest.
public static class Scenes
{
    /// <summary>
    /// Must run before the first frame, since Step looks the scene up by name and a name missing
    /// from the dictionary throws KeyNotFoundException.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Tutorial"] = Tutorial;
        Engine.scenes["Game"] = Game;
    }

    static void Menu()
    {
        MainCamera();
        Add<MainMenu>("MainMenu").txtHighscore = Label("Highscore", "");
    }

    static void Tutorial()
    {
        MainCamera();
        var panels = new GameObject[3];
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i] = Add<Image>("Panel" + (i + 1)).gameObject;
            // Only Panel1 stays active, and inactive objects are left out of Engine.Objects, so at
            // first a printout lists just Panel1.
            panels[i].SetActive(i == 0);
        }
        Add<TutorialManager>("TutorialManager").panels = panels;
    }

    static void Game()
    {
        MainCamera();

        //prefabs
        var pop = Blast("Pop", 0f, 1f, false);
        var blast = Blast("Blast", 50f, 3f, true);
        // Shot takes speed, damage, collider radius and the tag it targets: Bullet moves at 10,
        // deals 10 and targets Enemy, the tag that Foe gives.
        var bullet = Shot("Bullet", 10f, 10f, 0.1f, "Enemy");
        var beam = Shot("Beam", 0f, 5f, 2f, "Enemy");
        beam.damageCD = 0.1f;
        beam.destroyOnHit = false;
        var bomb = Shot("Bomb", 5f, 20f, 0.2f, "Enemy");
        bomb.isTimed = true;
        bomb.detonationDelay = 0.6f;
        bomb.detonationEffect = blast;
        var enemyBullet = Shot("EnemyBullet", 6f, 10f, 0.1f, "Player");
        // Foe takes speed, minimum target distance, clash damage, projectile, health, points and
        // death effect: Chaser has no projectile, 20 health and is worth 10 points, while Gunship
        // fires EnemyBullet, keeps a distance of 4, has 30 health and is worth 20.
        var chaser = Foe("Chaser", 2f, 0f, 10f, null, 20f, 10, pop);
        var gunship = Foe("Gunship", 1.5f, 4f, 20f, enemyBullet.gameObject, 30f, 20, pop);

        //the ship created inside the level
        Ship(new GameObject("Fighter"), 5f, 0.2f, bullet, false);

        //playerHealth, shiftChargeTime and shiftExplodeTime keep their defaults: 100, 5 and 5
        var gm = Add<GameManager>("GameManager");
        // Index 0 is Fighter, 1 Lancer and 2 Bomber; the Fighter prefab repeats the values of the
        // in-scene ship above, and only Lancer's projectile is marked permanent.
        gm.ships = new[]
        {
            Ship(Engine.Prefab("Fighter"), 5f, 0.2f, bullet, false),
            Ship(Engine.Prefab("Lancer"), 4f, 0.2f, beam, true),
            Ship(Engine.Prefab("Bomber"), 3.5f, 0.8f, bomb, false)
        };
        gm.playerDeathEffect = pop;
        gm.shiftExplosion = Blast("ShiftExplosion", 100f, 8f, true);

        //ui
        gm.scoreText = Label("Score", "0");
        gm.healthBar = Bar("HealthBar", 128f, 16f);
        Bar("WeaponsCDimg", 8f, 44f);
        gm.shiftBits = new Image[5];
        for (int i = 0; i < gm.shiftBits.Length; i++)
        {
            gm.shiftBits[i] = Bar("ShiftBit" + (i + 1), 16f, 8f);
        }
        gm.soundPilot = new[] { Add<Image>("SoundOff"), Add<Image>("SoundOn") };
        gm.pauseIndicator = Label("PauseIndicator", "disabled");
        gm.txtGlobalControl = Label("Global", "Global");
        gm.txtLocalControl = Label("Local", "Local");
        gm.pausePanel = new GameObject("PausePanel");
        gm.pausePanel.SetActive(false);
        gm.gameOverPanel = new GameObject("GameOverPanel");
        gm.goScore = Label("GoScore", "");
        gm.goHighscore = Label("GoHighscore", "");
        // Parenting the game-over labels makes them follow the panel: once the panel is set
        // inactive below, activeInHierarchy is false for both, so they stay out of Engine.Objects
        // until the panel is activated.
        gm.goScore.transform.SetParent(gm.gameOverPanel.transform);
        gm.goHighscore.transform.SetParent(gm.gameOverPanel.transform);
        gm.gameOverPanel.SetActive(false);

        //music
        var music = Add<AudioManager>("AudioManager");
        music.bgSource = music.gameObject.AddComponent<AudioSource>();
        // Clip lengths are in game time, so the 60 second track lasts 3000 frames of 0.02 seconds.
        music.background = new[] { new AudioClip { name = "Track1", length = 60f }, new AudioClip { name = "Track2", length = 90f } };
        gm.audioSource = music.bgSource;

        //waves
        var spawner = Add<SpawnManager>("SpawnManager");
        spawner.waves = new[]
        {
            new SpawnManager.Wave { Enemy = chaser, count = 3, spawnDelay = 0.5f },
            new SpawnManager.Wave { Enemy = gunship, count = 2, spawnDelay = 1f }
        };
        spawner.locations = new[] { Place("SpawnPoint", -5f, 4f), Place("SpawnPoint", 5f, 4f), Place("SpawnPoint", -5f, -4f), Place("SpawnPoint", 5f, -4f) };

        //death zones: big circles whose edges sit just outside the view
        foreach (var (x, y) in new[] { (-107f, 0f), (107f, 0f), (0f, -106f), (0f, 106f) })
        {
            // A zone centred at x 107 with radius 100 has its near edge at x 7, just past the
            // player's x limit of 6, and the zones at y ±106 reach y ±6, past the limit of 4. With
            // no Rigidbody2D, a zone only meets bodies that have one.
            var zone = Place("DeathZone", x, y).gameObject;
            zone.AddComponent<DeathZone>();
            var area = zone.AddComponent<CircleCollider2D>();
            area.radius = 100f;
            area.isTrigger = true;
        }

        for (int i = 0; i < 3; i++)
        {
            var cloud = Add<Cloud>("Cloud");
            cloud.gameObject.AddComponent<SpriteRenderer>();
            cloud.upperRightLimit = new Vector2(6f, 4f);
            cloud.lowerLeftLimit = new Vector2(-6f, -4f);
        }
    }

    /// <summary>
    /// The new object enters the scene list in its constructor, and AddComponent sends Awake at
    /// once, before the caller sets any field.
    /// </summary>
    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void MainCamera()
    {
        var camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
    }

    static Transform Place(string name, float x, float y)
    {
        var place = new GameObject(name).transform;
        place.position = new Vector3(x, y, 0f);
        return place;
    }

    static Text Label(string name, string text)
    {
        var label = Add<Text>(name);
        label.text = text;
        return label;
    }

    static Image Bar(string name, float width, float height)
    {
        var bar = Add<Image>(name);
        bar.rectTransform.sizeDelta = new Vector2(width, height);
        return bar;
    }

    //a moving body: collider and rigid body
    static GameObject Body(GameObject body, string tag, float radius, bool trigger)
    {
        // Rigidbody2D marks the body as moving, so physics checks its collider against all others;
        // pairs where neither collider is a trigger get OnCollisionEnter2D, and the other pairs
        // get the trigger messages.
        body.tag = tag;
        var collider = body.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        body.AddComponent<Rigidbody2D>();
        return body;
    }

    static GameObject Ship(GameObject body, float speed, float shootCD, Projectile projectile, bool permanent)
    {
        // The limits of ±6 by ±4 lie inside the camera's view, which at orthographicSize 5 on the
        // 800 x 600 screen reaches ±6.67 by ±5.
        var player = Body(body, "Player", 0.5f, false).AddComponent<Player>();
        player.speed = speed;
        player.shootCD = shootCD;
        player.projectile = projectile.gameObject;
        player.isPermanentProjectile = permanent;
        player.upperRightLimit = new Vector2(6f, 4f);
        player.lowerLeftLimit = new Vector2(-6f, -4f);
        return body;
    }

    static Projectile Shot(string name, float speed, float damage, float radius, string targetTag)
    {
        var projectile = Body(Engine.Prefab(name), "Untagged", radius, true).AddComponent<Projectile>();
        projectile.speed = speed;
        projectile.damage = damage;
        projectile.targetTag = targetTag;
        return projectile;
    }

    static GameObject Blast(string name, float damage, float radius, bool collider)
    {
        var blast = Engine.Prefab(name);
        blast.AddComponent<SpriteRenderer>();
        var explosion = blast.AddComponent<Explosion>();
        explosion.damage = damage;
        explosion.radius = radius;
        if (collider)
        {
            blast.AddComponent<CircleCollider2D>().isTrigger = true;
        }
        return blast;
    }

    static GameObject Foe(string name, float speed, float targetMinDistance, float clashDamage, GameObject projectile, float health, int points, GameObject deathEffect)
    {
        var body = Body(Engine.Prefab(name), "Enemy", 0.5f, false);
        body.AddComponent<SpriteRenderer>();
        var enemy = body.AddComponent<Enemy>();
        enemy.speed = speed;
        enemy.targetMinDistance = targetMinDistance;
        enemy.clashDamage = clashDamage;
        enemy.projectile = projectile;
        var character = body.AddComponent<Character>();
        character.health = health;
        character.points = points;
        character.deathEffect = deathEffect;
        return body;
    }
}
