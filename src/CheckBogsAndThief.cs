using UnityEngine;
using System.Collections;
using Soomla.Store;

public class CheckBogsAndThief : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        // Start ends at once without doing anything.
        yield break;
	}
}
