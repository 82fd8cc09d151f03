using UnityEngine;
using UnityEngine.UI;

public class Level_Manager : MonoBehaviour
{
    private int levels_unlocked;
    public Button[] buttons;

    // Start is called before the first frame update
    void Start()
    {
        // Without a saved value the player starts with one unlocked level.
        levels_unlocked = PlayerPrefs.GetInt("levels_unlocked", 1);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }

        // Min keeps the index inside the array when the saved count exceeds the number of buttons.
        for (int i = 0; i < Mathf.Min(levels_unlocked, buttons.Length); i++)
        {
            buttons[i].interactable = true;
        }
    }
}
