/*
 * Quits the application on escape from InputManager, or on the raw Escape key when InputManager
 * has no instance.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {

        if (InputManager.IsEscapePressed() || (InputManager.sInstance == null && Input.GetKeyDown(KeyCode.Escape)) )
        {
            Application.Quit();
            return;
        }
            
    }
}
