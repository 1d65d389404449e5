using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is one per process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start's own scenes and drives them as a player does, with held keys and frames.
/// </summary>
static class Drive
{
    static Drive()
    {
        // The game's Debug.Log lines are not what the tests read
        Console.SetError(TextWriter.Null);
        Scenes.Register();
    }

    // Loads the scene without running a frame, so a test can set it up as the inspector would
    public static void Load(string name)
    {
        PlayerPrefs.SetInt("SelectedCharacter", 0);
        Engine.Load(name);
    }

    public static void Run(int frames, params KeyCode[] keys)
    {
        Engine.Hold(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame();
        }
        Engine.Hold();
    }

    public static GameObject[] Enemies()
    {
        return Engine.sceneObjects.Where(gameObject => gameObject.GetComponent<EnemyAI>() != null).ToArray();
    }

    // The Game scene with one wave of one enemy from the left spawn point and the player at x;
    // a still enemy has its AI off and stays where a test puts it
    public static GameObject OneEnemy(float playerX, bool still = false)
    {
        Load("Game");
        WaveManager waveManager = UnityEngine.Object.FindFirstObjectByType<WaveManager>();
        waveManager.enemiesPerWave = 1;
        waveManager.spawnPoints = new[] { waveManager.spawnPoints[0] };
        Run(1);
        GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(playerX, 0, 0);
        Run(1);
        GameObject enemy = Enemies()[0];
        enemy.GetComponent<EnemyAI>().enabled = !still;
        enemy.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        return enemy;
    }
}
