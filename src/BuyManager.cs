/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;


public class BuyManager : MonoBehaviour {

}
