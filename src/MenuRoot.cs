/*
 * Keeps the menu's root across scene loads unless a MenuController under another root already
 * exists.
 */
using UnityEngine;

public class MenuRoot : MonoBehaviour {

    void Awake()
    {
        if (MenuController.GetInstance() != null && MenuController.GetInstance().transform.root != transform.root)
            return;
        GameConfiguration.GetInstance();
        DontDestroyOnLoad(transform.gameObject);
    }
}
