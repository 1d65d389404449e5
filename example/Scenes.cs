/*
 * Builds each of the game's three scenes in code and registers each builder under the name
 * Engine.Load uses. A builder only creates objects and sets fields; Start and the other messages
 * run on the frames that follow. Player, enemy and health bar prefabs are built whole, then taken
 * out of the scene with KeepOutOfScene. They stay inert there until Instantiate copies them back
 * in with their public fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, built in code as their scene files would hold them.
/// Art is a blank placeholder Sprite named after what it shows.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Settings", Settings);
        Engine.AddScene("Game", Game);
    }

    public static void MainMenu()
    {
        CharacterSelectManager characterSelect = new GameObject("CharacterSelect").AddComponent<CharacterSelectManager>();
        // Icon i's button calls SelectCharacter(i)
        characterSelect.characterIcons = new[] { Icon("Knight Icon"), Icon("Rogue Icon") };
    }

    public static void Settings()
    {
        SettingsManager settings = new GameObject("Settings").AddComponent<SettingsManager>();
        // The three controls are root objects of their own, not children of Settings.
        settings.resolutionDropdown = new GameObject("Resolution").AddComponent<Dropdown>();
        settings.qualityDropdown = new GameObject("Quality").AddComponent<Dropdown>();
        settings.fullscreenToggle = new GameObject("Fullscreen").AddComponent<Toggle>();

        // Bound in the inspector; the back button calls Menu
        settings.resolutionDropdown.onValueChanged.AddListener(settings.SetResolution);
        settings.qualityDropdown.onValueChanged.AddListener(settings.SetQuality);
    }

    public static void Game()
    {
        // The floor's collider is centred at y -1 and is 1 high, so its top is at y -0.5; the
        // platform's is 0.5 high at y 1.5, so it spans 1.25 to 1.75.
        Ground("Floor", new Vector3(0, -1, 0), new Vector2(40, 1));
        Ground("Platform", new Vector3(4, 1.5f, 0), new Vector2(3, 0.5f)).canBeJumpedThrough = true;

        // Index 0 and 1 match the icons of the main menu
        PlayerSpawner spawner = new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
        spawner.playerPrefabs = new[] { Player("Knight", "Sword"), Player("Rogue", "Dagger") };

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraFollow>();

        new GameObject("Canvas");

        WaveManager waveManager = new GameObject("WaveManager").AddComponent<WaveManager>();
        waveManager.enemyPrefab = Enemy();
        // The points are children of the WaveManager, which sits at the origin, so they lie at x
        // -8 and x 8 on y 0 both locally and in the world.
        waveManager.spawnPoints = new[] { SpawnPoint(waveManager, -8), SpawnPoint(waveManager, 8) };
        // Small enough that an enemy spawns on the floor, not in or under it
        waveManager.spawnRadius = 0.4f;
        waveManager.totalWaves = 3;
    }

    static GameObject Icon(string name)
    {
        GameObject icon = new GameObject(name);
        icon.AddComponent<Image>();
        return icon;
    }

    /// <summary>
    /// Returns the floor component so the caller can set its fields, as Game does for the
    /// platform's canBeJumpedThrough.
    /// </summary>
    static floor Ground(string name, Vector3 position, Vector2 size)
    {
        GameObject ground = new GameObject(name);
        ground.transform.position = position;
        ground.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        ground.AddComponent<BoxCollider2D>().size = size;
        return ground.AddComponent<floor>();
    }

    static Transform SpawnPoint(WaveManager waveManager, float x)
    {
        Transform point = new GameObject("SpawnPoint").transform;
        point.SetParent(waveManager.transform);
        point.position = new Vector3(x, 0, 0);
        return point;
    }

    static GameObject Player(string name, string weaponName)
    {
        GameObject player = new GameObject(name);
        player.tag = "Player";
        player.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        player.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        player.AddComponent<Rigidbody2D>().freezeRotation = true;
        player.AddComponent<PlayerHealth>();
        // floor moves the ground to layer 8
        player.AddComponent<WASDMovement>().groundLayerMask = 1 << 8;
        player.AddComponent<PlayerWeapon>().weaponSprite = new Sprite(weaponName);
        // Comes after every component is added, so all of the player's behaviours are taken off
        // the update list with it.
        Engine.KeepOutOfScene(player);
        return player;
    }

    static GameObject Enemy()
    {
        GameObject healthBar = new GameObject("HealthBar");
        GameObject slider = new GameObject("Slider");
        slider.AddComponent<Slider>();
        // Made a child so that the single KeepOutOfScene call below removes the slider too, since
        // removal recurses into children.
        slider.transform.SetParent(healthBar.transform);
        Engine.KeepOutOfScene(healthBar);

        GameObject enemy = new GameObject("Enemy");
        enemy.tag = "Enemy";
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<CircleCollider2D>().radius = 0.5f;
        enemy.AddComponent<Rigidbody2D>().freezeRotation = true;
        EnemyAI enemyAI = enemy.AddComponent<EnemyAI>();
        enemyAI.normalSprite = new Sprite("Enemy");
        enemyAI.madSprite = new Sprite("Enemy Mad");
        // Every enemy copied from this prefab gets the same health bar reference, because
        // Serialize passes non-array fields over as they are.
        enemy.AddComponent<EnemyHealth>().healthBarPrefab = healthBar;
        Engine.KeepOutOfScene(enemy);
        return enemy;
    }
}
