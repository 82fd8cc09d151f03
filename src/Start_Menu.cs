/*
 * Button handlers that load the start menu or a level scene by name, or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Start_Menu : MonoBehaviour
{

    /// <summary>
    /// This always loads Level_1, whatever levels are saved as unlocked.
    /// </summary>
    public void play_game()
    {
        SceneManager.LoadSceneAsync("Level_1");
    }

    public void quit_game()
    {
        Application.Quit();
    }

    public void start_menu()
    {
        SceneManager.LoadSceneAsync("Start_Menu");
    }

    public void level_2()
    {
        SceneManager.LoadSceneAsync("Level_2");
    }

    public void level_3()
    {
        SceneManager.LoadSceneAsync("Level_3");
    }
}
