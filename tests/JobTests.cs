/*
 * Runs the game's scenes frame by frame through Drive and checks what its scripts do by their
 * results: positions, health, score, colours, AI state and settings. Each frame lasts the stub's
 * fixed 0.02 s, so frame counts read as time; for example, 50 frames are one second. Each test
 * first loads a scene with Drive.Load, Drive.OneEnemy or Engine.Load, then holds keys for some
 * frames and reads values back. PlayerPrefs and the engine are static and shared by all tests in
 * the process, so a test sets anything it relies on, such as the selected character, itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of the game, through the start's scenes and the game's own scripts.
/// </summary>
public class JobTests
{
    [Fact]
    public void SelectingACharacterHighlightsItAndTheGameSpawnsIt()
    {
        Drive.Load("MainMenu");
        Drive.Run(1);
        // Index 1 is the Rogue: its icon should turn green, the Knight's stay white, and the
        // choice be stored under SelectedCharacter.
        Object.FindFirstObjectByType<CharacterSelectManager>().SelectCharacter(1);
        Assert.Equal(Color.white, GameObject.Find("Knight Icon").GetComponent<Image>().color);
        Assert.Equal(Color.green, GameObject.Find("Rogue Icon").GetComponent<Image>().color);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCharacter", 0));

        // Drive.Load would reset the choice
        Engine.Load("Game");
        Drive.Run(1);
        Assert.NotNull(GameObject.Find("Rogue(Clone)"));
        Assert.Null(GameObject.Find("Knight(Clone)"));

        // An index beyond the two characters seen here is expected to give the Knight, the one for
        // index 0.
        PlayerPrefs.SetInt("SelectedCharacter", 5);
        Engine.Load("Game");
        Drive.Run(1);
        Assert.NotNull(GameObject.Find("Knight(Clone)"));
    }

    [Fact]
    public void PlayerRunsAndJumpsOnTheFloorAndThroughThePlatform()
    {
        Drive.Load("Game");
        Drive.Run(5);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // 20 frames are 0.4 s, so moving more than 1.5 units needs a speed above 3.75 units a
        // second.
        Drive.Run(20, KeyCode.D);
        Assert.True(player.transform.position.x > 1.5f);
        float x = player.transform.position.x;
        Drive.Run(20, KeyCode.A);
        Assert.True(player.transform.position.x < x - 1.5f);

        Drive.Run(15, KeyCode.Space);
        Assert.True(player.transform.position.y > 1.5f);
        // In the air W does not jump again
        float rising = body.linearVelocity.y;
        // A second jump would raise the vertical speed; instead it should drop by gravity ×
        // gravityScale × 0.02 in this frame.
        Drive.Run(1, KeyCode.W);
        Assert.True(body.linearVelocity.y < rising);
        // Two seconds let the player land, back within 0.05 of the floor's y of 0.
        Drive.Run(100);
        Assert.True(Mathf.Abs(player.transform.position.y) < 0.05f);

        // Under the jump-through platform, whose underside is at 1.25
        player.transform.position = new Vector3(4, 0, 0);
        // The platform is a trigger, and the physics pushes bodies out only of solid colliders, so
        // holding W carries the player up through it, above 2.5 in half a second.
        Drive.Run(25, KeyCode.W);
        Assert.True(player.transform.position.y > 2.5f);
    }

    [Fact]
    public void CameraFollowsThePlayerWithinItsBounds()
    {
        Drive.Load("Game");
        Drive.Run(5);
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Transform mainCamera = GameObject.Find("Main Camera").transform;
        Drive.Run(40, KeyCode.D);
        // After 0.8 s of running right, the camera has passed x 1 but still trails the player.
        Assert.True(mainCamera.position.x > 1f && mainCamera.position.x < player.position.x);
        Drive.Run(100);
        // Two idle seconds let it close the gap to within 0.05.
        Assert.True(Mathf.Abs(mainCamera.position.x - player.position.x) < 0.05f);

        // With bounds on, -1 is the lowest x the camera is expected to take while the player keeps
        // going left.
        mainCamera.GetComponent<CameraFollow>().SetBounds(true, -1f, 1f, -5f, 5f);
        for (int i = 0; i < 200; i++)
        {
            // Checked on every frame, not just at the end, so an overshoot past -1 at any moment
            // of the 4 s fails.
            Drive.Run(1, KeyCode.A);
            Assert.True(mainCamera.position.x >= -1f);
        }
        // The player is past -5 while the camera waits within 0.01 of its bound at -1.
        Assert.True(player.position.x < -5f);
        Assert.True(Mathf.Abs(mainCamera.position.x + 1f) < 0.01f);
    }

    [Fact]
    public void WeaponHitsAnEnemyInRangeOncePerCooldownAndSwings()
    {
        // The enemy is still, so only the test moves it; 200 health keeps it alive through both
        // hits below.
        GameObject enemy = Drive.OneEnemy(0, true);
        EnemyHealth enemyHealth = enemy.GetComponent<EnemyHealth>();
        enemyHealth.SetMaxHealth(200);
        enemy.transform.position = new Vector3(1.2f, 0, 0);
        Transform weapon = GameObject.Find("PlayerWeapon").transform;
        // Past the first attackCooldown of the game
        Drive.Run(25);

        Drive.Run(1, KeyCode.Mouse0);
        // One hit takes 50, from 200 to 150, and the weapon is turned while it swings.
        Assert.Equal(150, enemyHealth.GetCurrentHealth());
        Assert.NotEqual(0f, weapon.localEulerAngles.z);
        Drive.Run(10);
        // Ten frames (0.2 s) bring the swing back to an angle of 0.
        Assert.Equal(0f, weapon.localEulerAngles.z);
        // Within attackCooldown a press does nothing
        Drive.Run(1, KeyCode.Space);
        Assert.Equal(150, enemyHealth.GetCurrentHealth());
        // Space jumped too: wait for the landing
        Drive.Run(100);

        // An enemy with no EnemyHealth is destroyed by a hit
        GameObject target = new GameObject("Target");
        target.tag = "Enemy";
        target.AddComponent<BoxCollider2D>().isTrigger = true;
        target.transform.position = new Vector3(-1.5f, 0, 0);
        // The target at -1.5 is on the opposite side of the player from the enemy at 1.2. One
        // press is expected to hit both: the target is destroyed, and the enemy drops from 150 to
        // 100.
        Drive.Run(1, KeyCode.Mouse0);
        Assert.True(target == null);
        Assert.Equal(100, enemyHealth.GetCurrentHealth());
    }

    [Fact]
    public void WeaponTriggerHurtsOnlyWhileAttacking()
    {
        GameObject enemy = Drive.OneEnemy(0, true);
        EnemyHealth enemyHealth = enemy.GetComponent<EnemyHealth>();
        // Only the trigger can reach the enemy now
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerWeapon>().attackRange = 0f;

        // Touching the weapon's trigger with no attack running leaves the enemy at its full wave-1
        // health of 50.
        enemy.transform.position = new Vector3(1.2f, 0, 0);
        Drive.Run(1);
        Assert.Equal(50, enemyHealth.GetCurrentHealth());
        enemy.transform.position = new Vector3(4f, 0, 0);
        // 0.6 s clears the cooldown; the press then swings while the enemy is 4 units off, out of
        // reach at range 0.
        Drive.Run(30);
        Drive.Run(1, KeyCode.Mouse0);
        Assert.Equal(50, enemyHealth.GetCurrentHealth());
        enemy.transform.position = new Vector3(1.2f, 0, 0);
        // Moved into the trigger during that swing, the enemy takes 50 and reaches 0.
        Drive.Run(1);
        Assert.Equal(0, enemyHealth.GetCurrentHealth());
    }

    [Fact]
    public void EnemyPatrolsChasesAttacksAndGivesUp()
    {
        GameObject enemy = Drive.OneEnemy(10);
        EnemyAI enemyAI = enemy.GetComponent<EnemyAI>();
        // Its body is driven along x alone, so points a unit above it are still reached
        GameObject.Find("PatrolPoint_Left").transform.position += Vector3.up;
        GameObject.Find("PatrolPoint_Right").transform.position += Vector3.up;
        float minX = enemy.transform.position.x;
        float maxX = minX;
        // 500 frames, 10 s of patrol, record the farthest x reached in each direction.
        for (int i = 0; i < 500; i++)
        {
            Drive.Run(1);
            minX = System.Math.Min(minX, enemy.transform.position.x);
            maxX = System.Math.Max(maxX, enemy.transform.position.x);
        }
        // It turns back within 0.5 of each point
        Assert.True(minX < GameObject.Find("PatrolPoint_Left").transform.position.x + 0.5f);
        Assert.True(maxX > GameObject.Find("PatrolPoint_Right").transform.position.x - 0.5f);

        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
        // 4 units away, the player should draw a chase after a single frame.
        player.position = enemy.transform.position + new Vector3(4, 0, 0);
        Drive.Run(1);
        Assert.Equal(EnemyAI.AIState.Chasing, enemyAI.GetCurrentState());
        // Within one second the enemy attacks and lands one hit. The next 50 frames add none, and
        // the 50 after them add a second, so the hits are spaced apart.
        Drive.Run(50);
        Assert.Equal(EnemyAI.AIState.Attacking, enemyAI.GetCurrentState());
        Assert.Equal(100 - enemyAI.attackDamage, playerHealth.GetCurrentHealth());
        Drive.Run(50);
        Assert.Equal(100 - enemyAI.attackDamage, playerHealth.GetCurrentHealth());
        Drive.Run(50);
        Assert.Equal(100 - 2 * enemyAI.attackDamage, playerHealth.GetCurrentHealth());

        // 10 units away, the enemy returns to patrolling within two frames.
        player.position = enemy.transform.position + new Vector3(10, 0, 0);
        Drive.Run(2);
        Assert.Equal(EnemyAI.AIState.Patrolling, enemyAI.GetCurrentState());
    }

    [Fact]
    public void EnemyHealthFlashesOnAHitAndDiesGrayForScore()
    {
        GameObject enemy = Drive.OneEnemy(15);
        EnemyHealth enemyHealth = enemy.GetComponent<EnemyHealth>();
        SpriteRenderer spriteRenderer = enemy.GetComponent<SpriteRenderer>();
        Slider healthBar = GameObject.Find("Slider").GetComponent<Slider>();
        WaveManager waveManager = Object.FindFirstObjectByType<WaveManager>();

        enemyHealth.TakeDamage(20);
        // Wave-1 health is 50, so 20 damage leaves the health bar at 30.
        Assert.Equal(30f, healthBar.value);
        Assert.Equal(enemyHealth.damageColor, spriteRenderer.color);
        // Six frames (0.12 s) end the flash.
        Drive.Run(6);
        Assert.Equal(enemyHealth.normalColor, spriteRenderer.color);

        // A kill during a flash stays gray
        enemyHealth.TakeDamage(20);
        enemyHealth.TakeDamage(20);
        // 30 − 20 − 20 goes below 0: the kill adds 100 to the score and stops the enemy moving.
        Assert.Equal(100, waveManager.GetScore());
        Assert.False(enemy.GetComponent<EnemyAI>().canMove);
        // A hit on a dead enemy adds no more score.
        enemyHealth.TakeDamage(20);
        Assert.Equal(100, waveManager.GetScore());
        Drive.Run(20);
        Assert.Equal(Color.gray, spriteRenderer.color);
        // 0.4 s after the kill the sprite is gray, and the scene has not changed.
        Assert.Equal("Game", Engine.sceneName);
        Drive.Run(5);
        Assert.True(enemy == null);
    }

    [Fact]
    public void PlayerHealthTakesTouchesOnceAWindowHealsToMaxAndDies()
    {
        GameObject enemy = Drive.OneEnemy(0, true);
        enemy.transform.position = new Vector3(4, 0, 0);
        PlayerHealth playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>();
        // 10 damage per touch makes the count easy to read: 100 drops to 90.
        playerHealth.damageAmount = 10;

        // Physics sends a collision message only for a pair that was apart the frame before, so
        // the enemy leaves for one frame between touches. The two touches together cost only 10,
        // since the second falls within the damage window.
        enemy.transform.position = new Vector3(0.8f, 0, 0);
        Drive.Run(1);
        enemy.transform.position = new Vector3(4, 0, 0);
        Drive.Run(1);
        enemy.transform.position = new Vector3(0.8f, 0, 0);
        Drive.Run(1);
        Assert.Equal(90, playerHealth.GetCurrentHealth());
        // Healing 50 at 90 is capped at 100.
        playerHealth.Heal(50);
        Assert.Equal(100, playerHealth.GetCurrentHealth());

        int deaths = 0;
        playerHealth.OnPlayerDeath.AddListener(() => deaths++);
        Drive.Run(50);
        // 100 damage at full health kills: exactly one death event, with movement and weapon
        // turned off.
        playerHealth.TakeDamage(100);
        Assert.Equal(1, deaths);
        Assert.False(playerHealth.GetComponent<WASDMovement>().enabled);
        Assert.False(playerHealth.GetComponent<PlayerWeapon>().enabled);

        // A touch after the window does not kill the dead player again
        Drive.Run(60);
        // The same leave-and-return makes a new contact 1.2 s later, past the window, yet the
        // count stays at 1.
        enemy.transform.position = new Vector3(4, 0, 0);
        Drive.Run(1);
        enemy.transform.position = new Vector3(0.8f, 0, 0);
        Drive.Run(1);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void WavesGrowAndEndAfterTotalWaves()
    {
        Drive.Load("Game");
        WaveManager waveManager = Object.FindFirstObjectByType<WaveManager>();
        bool allComplete = false;
        waveManager.OnAllWavesComplete.AddListener(() => allComplete = true);
        // Enemies are cleared only once the spawn loop has ended, one spawnDelay after the last
        Drive.Run(110);

        // Health grows by a fifth each wave (50, 60, 72), and wave n brings n + 1 enemies.
        int[] expectedHealth = { 50, 60, 72 };
        for (int wave = 1; wave <= 3; wave++)
        {
            Assert.Equal(wave, waveManager.GetCurrentWave());
            GameObject[] enemies = Drive.Enemies();
            Assert.Equal(wave + 1, enemies.Length);
            Assert.All(enemies, enemy => Assert.Equal(expectedHealth[wave - 1], enemy.GetComponent<EnemyHealth>().GetMaxHealth()));
            int score = waveManager.GetScore();
            foreach (GameObject enemy in enemies)
            {
                Object.Destroy(enemy);
            }
            // Destroyed at the end of the frame, counted in the next
            Drive.Run(2);
            // Each enemy killed adds 100, and the completion event is expected only after wave 3.
            Assert.Equal(score + (wave + 1) * 100, waveManager.GetScore());
            Assert.Equal(wave == 3, allComplete);
            // waveDelay, then one enemy a second
            Drive.Run(350);
        }
        // After the last wave no enemies return, and the wave number stays at 3.
        Assert.Empty(Drive.Enemies());
        Assert.Equal(3, waveManager.GetCurrentWave());

        // An enemy killed before the next one spawns does not end the wave
        Drive.Load("Game");
        waveManager = Object.FindFirstObjectByType<WaveManager>();
        Drive.Run(2);
        Object.Destroy(Drive.Enemies()[0]);
        Drive.Run(2);
        // The lost enemy is not scored while its wave is still spawning.
        Assert.Equal(0, waveManager.GetScore());
        Assert.Equal(1, waveManager.GetCurrentWave());
    }

    [Fact]
    public void WavesMakeFourSpawnPointsWhenNoneAreSet()
    {
        Drive.Load("Game");
        WaveManager waveManager = Object.FindFirstObjectByType<WaveManager>();
        // With no spawn points set, four are made, each 10 units from the origin, checked to three
        // decimal places.
        waveManager.spawnPoints = new Transform[0];
        Drive.Run(1);
        Assert.Equal(4, waveManager.spawnPoints.Length);
        Assert.All(waveManager.spawnPoints, point => Assert.Equal(10f, Vector2.Distance(point.position, Vector2.zero), 3));
    }

    [Fact]
    public void SettingsListModesAndChangeScreenAndQuality()
    {
        Drive.Load("Settings");
        Drive.Run(1);
        SettingsManager settings = Object.FindFirstObjectByType<SettingsManager>();
        Resolution current = Screen.currentResolution;
        Assert.Equal(Screen.resolutions.Length, settings.resolutionDropdown.options.Count);
        // The label reads, for example, "1920 x 1080 @ 60Hz", and the dropdown starts on the
        // current mode.
        Assert.Equal(current.width + " x " + current.height + " @ " + current.refreshRate + "Hz", settings.resolutionDropdown.options[settings.resolutionDropdown.value]);
        Assert.Equal(QualitySettings.names, settings.qualityDropdown.options);
        Assert.Equal(QualitySettings.GetQualityLevel(), settings.qualityDropdown.value);

        // Picks an index other than the current one, since the dropdown fires onValueChanged only
        // on a change; screen and quality should follow.
        int other = settings.resolutionDropdown.value == 0 ? 1 : 0;
        settings.resolutionDropdown.value = other;
        Assert.Equal(Screen.resolutions[other].width, Screen.currentResolution.width);
        settings.qualityDropdown.value = other;
        Assert.Equal(other, QualitySettings.GetQualityLevel());
        bool fullScreen = Screen.fullScreen;
        // The toggle also fires only when its value flips, so setting the opposite value is what
        // applies fullscreen.
        settings.fullscreenToggle.isOn = !fullScreen;
        Assert.Equal(!fullScreen, Screen.fullScreen);

        settings.Menu();
        // The scene loads at the end of the frame, so one frame runs before its name is checked.
        Drive.Run(1);
        Assert.Equal("MainMenu", Engine.sceneName);
    }

    [Fact]
    public void FloorMovesToTheGroundLayerAndSwitchesBetweenSolidAndJumpThrough()
    {
        Drive.Load("Game");
        Drive.Run(1);
        GameObject ground = GameObject.Find("Floor");
        BoxCollider2D groundCollider = ground.GetComponent<BoxCollider2D>();
        // The floor is expected on layer 8 and solid, while the platform is a trigger, which lets
        // the player rise through it.
        Assert.Equal(8, ground.layer);
        Assert.Equal(0.4f, groundCollider.sharedMaterial.friction);
        Assert.False(groundCollider.isTrigger);
        Assert.True(GameObject.Find("Platform").GetComponent<BoxCollider2D>().isTrigger);

        floor groundFloor = ground.GetComponent<floor>();
        // SetJumpThrough and SetSolid switch the same collider between trigger and solid.
        groundFloor.SetJumpThrough(true);
        Assert.True(groundCollider.isTrigger);
        groundFloor.SetSolid(true);
        Assert.False(groundCollider.isTrigger);
    }
}
