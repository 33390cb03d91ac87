/*
 * Shows the controls screen. It starts every MenuButton, then loads the next scene by build index
 * after ten seconds, or sooner on a mouse click or a new touch.
 */
using UnityEngine;

public class ControlsLevel : MonoBehaviour
{
    void Start()
    {
        MenuButton[] buttons = FindObjectsOfType<MenuButton>();
        foreach (MenuButton button in buttons)
        {
            button.Startup();
        }
        
        Invoke("ChangeLevel", 10.0f);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || ScreenSkipPressed())
        {
            // Cancelling the pending Invoke stops a second load when the timer would later fire.
            CancelInvoke();
            ChangeLevel();
        }
    }

    private void ChangeLevel()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);
    }

    private bool ScreenSkipPressed()
    {
        return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
    }
}
