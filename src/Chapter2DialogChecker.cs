/*
 * Adjusts which options of one dialog tree are active, based on GameData variables named in the
 * inspector. Both methods store the message callback and invoke it after making their changes
 * synchronously.
 */
using UnityEngine;
using GameDataNamespace;

public class Chapter2DialogChecker : MonoBehaviour
{
    public int mDialogTreeID;
    public int mDialogTreeRootOption;
    public int mDialogTreeObtainCocktailOption;
    public int mDialogTreeLiquorShotsOption;
    public string mCocktailObtainedVariableName = string.Empty;
    public string mLiquorShotsCompletedVariableName = string.Empty;
    public string mTrashDroppedVariableName = string.Empty;
    
    private MultiplexedAnimation.Callback mvCallback;

    public void RunCheckMaiTaiObtained(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        
        // Turns the liquor-shots option on while its completion variable is unset; this method
        // never turns it off.
        if (!GameData.IsSetVariable(mLiquorShotsCompletedVariableName))
        {
            DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeLiquorShotsOption, true);
        }
        
        mvCallback();
    }

    public void RunCheckEnableDialogRootOption(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        
        // Acts only after the trash is dropped and while the cocktail or the shots are unfinished:
        // both sub-options are hidden and the root option is shown. Once both are done, nothing
        // changes.
        if (GameData.IsSetVariable(mTrashDroppedVariableName))
        {
            if (!GameData.IsSetVariable(mCocktailObtainedVariableName)
             || !GameData.IsSetVariable(mLiquorShotsCompletedVariableName))
                {
                DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeLiquorShotsOption, false);
                DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeObtainCocktailOption, false);
                DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeRootOption, true);
            }
        }
        mvCallback();        
    }
}
