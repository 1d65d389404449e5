using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectManager : MonoBehaviour
{
    public GameObject[] characterIcons;  // Array of character icons
    public int selectedCharacterIndex = 0;  // Track selected character

    // Called to select a character
    public void SelectCharacter(int index)
    {
        selectedCharacterIndex = index;  // Set selected character index
        // The index is stored as given with no range check, so a value outside characterIcons
        // leaves no icon highlighted.
        PlayerPrefs.SetInt("SelectedCharacter", selectedCharacterIndex);  // Save character to PlayerPrefs

        // Highlight the selected character
        HighlightSelectedCharacter();
    }

    // Highlight the selected character visually
    private void HighlightSelectedCharacter()
    {
        // Every icon must be non-null, since GetComponent is called on each entry without a check.
        for (int i = 0; i < characterIcons.Length; i++)
        {
            // Set the character icon's color to visually indicate selection
            Image characterImage = characterIcons[i].GetComponent<Image>();
            if (characterImage != null)
            {
                characterImage.color = (i == selectedCharacterIndex) ? Color.green : Color.white;  // Highlight the selected one
            }
        }
    }

    /// <summary>
    /// Start highlights the inspector default only; it does not read back the saved PlayerPrefs
    /// value.
    /// </summary>
    void Start()
    {
        // Highlight the default character
        HighlightSelectedCharacter();
    }
}
