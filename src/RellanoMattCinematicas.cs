/*
 * Plays a neighbour opening and closing a door, showing animated door and neighbour sprites in
 * place of the static door. VecinaSeAsoma starts the opening clips and turns the player character
 * after 0.8 s. When the neighbour's clip ends, it enables her interaction zone and calls back.
 * VecinaCierra disables that zone first and plays the reversed clips; on completion it restores
 * the static door and calls back. Both entry points share one stored callback, so starting one
 * before the other completes replaces the first one's callback.
 */
using UnityEngine;
using System.Collections;

public class RellanoMattCinematicas : MonoBehaviour
{
    public tk2dAnimatedSprite mVecina;
    public tk2dAnimatedSprite mAnimacionPuerta;
    public tk2dSprite mPuerta;
    public string mMadreRepelenteString = "Madre Repelente_2";

    public bool mSetVariableOnOpen;
    public string mVariableOnOpen = string.Empty;

    MultiplexedAnimation.Callback mvCallback;

    public void VecinaSeAsoma(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Ocultar puerta
        mPuerta.GetComponent<Renderer>().enabled = false;

        mAnimacionPuerta.GetComponent<Renderer>().enabled = true;
        mVecina.GetComponent<Renderer>().enabled = true;

        // activar animaciones
        mAnimacionPuerta.Play("MadreOdiosaPuertaAbrir");
        mVecina.Play("MadreOdiosaPuertaAsomar");
        SoundReference.Play("PuertaAbrir");
        // cuando acabemos la animacion se activa la zona
        mVecina.animationCompleteDelegate = VecinaAbreComplete;
        StartCoroutine("RandalLookTo");
        
        //Set global variable to 1, so we don't see the door closed.
        if(mSetVariableOnOpen)
        {
            // Records the opened door in a game variable; this is skipped when mSetVariableOnOpen
            // is false.
            GameData.SetVariable(mVariableOnOpen);
        }


    }

    IEnumerator RandalLookTo()
    {
        yield return new WaitForSeconds(0.8f);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT);
    }

    public void VecinaAbreComplete(tk2dAnimatedSprite sprite, int id)
    {
        IZonesManager.SetZoneVisibility(mMadreRepelenteString, true);
        IZonesManager.SetZoneStatus(mMadreRepelenteString, true);

        // The animated door sprite stays visible after opening; only the neighbour sprite is
        // hidden.
        mVecina.GetComponent<Renderer>().enabled = false;

        mvCallback();
    }

    public void VecinaCierra(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Al cerrar desactivamos la zona
        IZonesManager.SetZoneVisibility(mMadreRepelenteString, false);
        IZonesManager.SetZoneStatus(mMadreRepelenteString, false);

        // activar animaciones
        mAnimacionPuerta.GetComponent<Renderer>().enabled = true;
        mVecina.GetComponent<Renderer>().enabled = true;

        // activar animaciones
        mAnimacionPuerta.Play("MadreOdiosaPuertaAbrirInv");
        mVecina.Play("MadreOdiosaPuertaAsomarInv");

        SoundReference.Play("PuertaCerrar");

        mVecina.animationCompleteDelegate = VecinaCierraComplete;
    }

    public void VecinaCierraComplete(tk2dAnimatedSprite sprite, int id)
    {
        mAnimacionPuerta.GetComponent<Renderer>().enabled = false;
        mPuerta.GetComponent<Renderer>().enabled = true;
        mVecina.GetComponent<Renderer>().enabled = false;

        mvCallback();
    }
}
