/*
 * Counts a luck potion ingredient in the save data on each call. On the fourth one it turns off
 * one configured option in each of two dialog trees, then returns control to the caller through
 * its callback.
 */
using UnityEngine;

public class LuckPotionIngredientsCheck : MonoBehaviour
{
    #region Attributes
    public int mDialogTree1ID;
    public int mDialogTree2ID;

    public int mDialogTree1OptionID;
    public int mDialogTree2OptionID;

    private MultiplexedAnimation.Callback mvCallback;
    #endregion

    #region Functions
    public void RunCheckLuckPotionIngredients(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        int _numIngredients = 0;

        // Without the key the count starts at 0, so the first call saves 1.
        if (SaveGameManager.ContainsKey("luckPotionIngredientsCount"))
        {
            _numIngredients = SaveGameManager.GetInt("luckPotionIngredientsCount",-1);
        }

        _numIngredients++;
        SaveGameManager.SetInt("luckPotionIngredientsCount", _numIngredients);

        // The test is for exactly 4, so the options are turned off only on the call that reaches
        // four; counts of five or more do not repeat it.
        if (_numIngredients == 4)
        {
            DisableEventOptions();
        }

        // The callback runs on every call, right after the save.
        mvCallback();
    }

    void DisableEventOptions()
    {
        DialogManager.SetDialogOptionActiveStatus(mDialogTree1ID, mDialogTree1OptionID, false);
        DialogManager.SetDialogOptionActiveStatus(mDialogTree2ID, mDialogTree2OptionID, false);
    }
    #endregion
}
