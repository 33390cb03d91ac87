/*
 * Component whose only content is a public array of text assets.
 */
using UnityEngine;

public class ImportarTextosMenu : MonoBehaviour {
    public TextAsset[] texts;
}
