/*
 * Sets hint flags in the global game variables once their prerequisites hold. Each public method
 * tests inventory items, an interactive zone's status or other variables, and sets its HINT
 * variable only when every condition is true. It then calls the supplied callback on both
 * branches, so the caller's message sequence continues whether or not the hint was unlocked.
 */
using UnityEngine;

public class CheckHints : MonoBehaviour
{
    public InteractiveZone mCartelModificado;

    public void CheckHint2_3(MessageInfo.MessageParameters parameters)
    {
        // Both item ids must be in the inventory; holding only one leaves the hint unset.
        if (Inventory.GetInstance().GotObject(283) && Inventory.GetInstance().GotObject(284))
        {
            GameData.SetVariable("HINT_2_3");
        }

        parameters.mCallback();
    }

    public void CheckHint2_7(MessageInfo.MessageParameters parameters)
    {
        if (GameData.IsSetVariable("HALisBroken") && mCartelModificado.GetStatus())
        {
            GameData.SetVariable("HINT_2_7");
        }

        parameters.mCallback();
    }

    public void CheckHint3_4(MessageInfo.MessageParameters parameters)
    {
        if(GameData.IsSetVariable("368_MelCompraConvencion_3") && GameData.IsSetVariable("ConversacionCharlieInicialRincon_3"))
        {
            GameData.SetVariable("HINT_3_4");
        }

        parameters.mCallback();
    }

    public void CheckHint6_7(MessageInfo.MessageParameters parameters)
    {
        if (GameData.IsSetVariable("845_PruebaFuerzaSuperada_6") && GameData.IsSetVariable("AlanTumbado_6") && GameData.IsSetVariable("SopaSuerteEntregada_6"))
        {
            GameData.SetVariable("HINT_6_7");
        }

        parameters.mCallback();
    }
}
