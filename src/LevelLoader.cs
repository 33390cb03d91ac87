/*
 * Draws a row of buttons, one per scene name, across the top tenth of the screen; a click sets
 * flags for some scenes, has the inventory carry an object, loads that scene and disables this
 * component.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {

    public string[] mLevels;

    // Use this for initialization
    void Awake () {
        // Sized to mLevels once; OnGUI indexes both arrays together.
        yourArray = new bool[mLevels.Length];
    }
    private bool[] yourArray;
    void OnGUI()
    {
        // Integer division: 1000 px over 3 scenes gives 333 px per button, drawn 10 px narrower.
        float width = Screen.width / mLevels.Length;
        float height = Screen.height * 0.1f;
        for (var i = 0; i < yourArray.Length; i++)
        {
            yourArray[i] = GUI.Button(new Rect(width * i, 0, width - 10, height), mLevels[i]);
            if (yourArray[i])
            {
                if (mLevels[i] == "Azotea_5")
                {
                    GameData.SetVariable("659_notaMattActivada_5");
                }
                else if (mLevels[i] == "CarcelPatioB_6")
                {
                    GameData.SetVariable("UltimoDiaCarcel_6");
                    GameData.SetVariable("845_AlanTumbado_6");
                    GameData.SetVariable("SopaSuerteEntregada_6");
                }
                else if (mLevels[i] == "AseoBar_7")
                {
                    GameData.SetVariable("RandalIsPeeing_7");
                }
                else if (mLevels[i] == "bar_4")
                {
                    GameData.SetVariable("AnilloRecogido_4");
                }
                Inventory.sInstance.CarryObject(374, null);
                Application.LoadLevel(mLevels[i]);
                // Stops later OnGUI passes so no further clicks are handled.
                enabled = false;
            }
        }
    }
}
