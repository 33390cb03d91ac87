using UnityEngine;
using System.Collections;

public class AutoNextLevel : MonoBehaviour
{
    void Start()
    {
        StartCoroutine("Next");
    }

    private IEnumerator Next() // Remarks: this is done to allow the console to clear. This way, if a bug appears, we won't load more levels.
    {
        yield return null;
        if (GameData.GetInstance() != null)
        {
            // With GameData present, the fixed level is loaded through GameData. Otherwise the
            // next scene in build order is loaded.
            GameData.ChangeLevel("callejonConvencion_4");
        }
        else
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
