/*
 * Destroys the GameData, SoundSystem and MenuDaemon objects at start. It then ignores input for
 * ten seconds before quitting on Q or a left click.
 */
using UnityEngine;
using System.Collections;

public class Piratilla : MonoBehaviour
{

    void Start()
    {
        if (GameData.sInstance != null)
        {
            DestroyImmediate(GameData.sInstance.gameObject);
        }
        if (SoundSystem.GetInstance() != null)
        {
            DestroyImmediate(SoundSystem.GetInstance().gameObject);
        }
        if (MenuDaemon.GetInstance() != null)
        {
            DestroyImmediate(MenuDaemon.GetInstance().gameObject);
        }
        // Disabling stops Update, but the coroutine started next keeps running and re-enables the
        // component after ten seconds.
        this.enabled = false;
        StartCoroutine("WaitSeconds");
    }

    private IEnumerator WaitSeconds()
    {
        yield return new WaitForSeconds(10.0f);
        this.enabled = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Application.Quit();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Application.Quit();
        }
    }
}
