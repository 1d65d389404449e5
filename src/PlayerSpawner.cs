/*
 * Spawns the player prefab chosen by the saved SelectedCharacter index at spawnPosition.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public GameObject[] playerPrefabs;
    public Vector3 spawnPosition = Vector3.zero;

    void Start()
    {
        int selectedIndex = PlayerPrefs.GetInt("SelectedCharacter", 0);
        // An out-of-range saved index, such as 5 with three prefabs, falls back to prefab 0.
        if (selectedIndex < 0 || selectedIndex >= playerPrefabs.Length)
        {
            selectedIndex = 0;
        }
        Instantiate(playerPrefabs[selectedIndex], spawnPosition, Quaternion.identity);
    }
}
