/*
 * Shows a cat that walks to one of several spots picked by the player's position whenever a scene
 * loads with the game variable DeathCatActive set. The saved counter DeathCatNr decides what
 * follows. On its first two appearances the cat arrives with input locked, Randal turns toward it
 * and speaks one of two phrases. From the third appearance on the cat only walks in. The parallel
 * arrays mStartPoints, mDestinations, mScales and mRandalLook are read with one shared index,
 * which GetCloserIndex also uses to set the walking direction read by Appear. DisableDeathCat
 * clears the variable, so later loads keep the cat hidden.
 */
using UnityEngine;
using System.Collections;

public class DeathCat : MonoBehaviour 
{

    //Des del punto 0 hasta el punto 1 caminando a velocidat variable.
    public float mSpeed = 10.0f;

    /// <summary>
    /// Indexed together with mDestinations, mScales and mRandalLook; mDestinations, mScales and
    /// mRandalLook need at least as many entries as this array.
    /// </summary>
    public Vector3[] mStartPoints;
    public Vector3[] mDestinations;
    /// <summary>
    /// Optional per-spot zone positions. Shorter arrays are allowed, and their z is used only as
    /// the gizmo radius.
    /// </summary>
    public Vector3[] mIzonePositions;
    public float[] mScales;
    public Controller2D.TalkDirection[] mRandalLook;
    public InteractiveZone mZone;
    public tk2dAnimatedSprite mSprite;
    /// <summary>
    /// Set as a side effect of GetCloserIndex; Appear reads it after that call.
    /// </summary>
    bool mvWalkingLeft = false;

	// Use this for initialization
	void Start () 
    {
        StartCoroutine("WaitForGameData");
	}

    IEnumerator WaitForGameData()
    {
        // Waits a fixed 0.2 s and then every frame until both the save and game data singletons
        // exist, since the reads below go through them.
        yield return new WaitForSeconds(0.2f);
        while(SaveGameManager.sInstance == null || GameData.sInstance == null)
        {
            yield return null;
        }

        if (!GameData.IsSetVariable("DeathCatActive"))
        {
            mZone.SetStatus(false);
            mZone.SetVisibility(false);
            yield break;
        }

        mSprite.gameObject.SetActive(true);
		mSprite.GetComponent<Renderer>().enabled = true;
        mZone.SetStatus(true);
        mZone.SetVisibility(true);

        // The value is -1 when never saved, so -1 and 0 both take the first-phrase branch below.
        int numAppearances = SaveGameManager.GetInt("DeathCatNr", -1);

        IZonesManager.SetZoneStatus("GatoEstatico6", false);
        IZonesManager.SetZoneVisibility("GatoEstatico6", false);

        // With two or more appearances saved, the cat walks in while input stays free, and this
        // coroutine ends without waiting for it.
        if (numAppearances >= 2)
        {
            StartCoroutine("Appear");
            yield break;
        }
        
        // Input is pushed for the walk-in and popped after it. The second Push below is balanced
        // by the Pop in CatPhraseCallback once the phrase ends.
        InputManager.Push(1);
        yield return StartCoroutine("Appear");
        InputManager.Pop();

        int index = GetCloserIndex();
        CharacterController2D.GetCharacter().SetTalkDirection(mRandalLook[index], true);

        // Waits until no other lock at level 1 is active before taking control for the dialogue.
        while (InputManager.IsLocked(1))
        {
            yield return null;
        }

        InputManager.Push(1);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
        AudioSource lASource = null;

        // First meeting: saves 1 and shows the first phrase. Second meeting: saves 2, shows the
        // other phrase and turns on option 2 of dialog 80100.
        if (numAppearances < 1)
        {
            SaveGameManager.SetInt("DeathCatNr", 1);
            DialogAction.ShowPhrase(910037494, true, true, ref lASource, CatPhraseCallback);
        }
        else
        {
            SaveGameManager.SetInt("DeathCatNr", 2);
            DialogAction.ShowPhrase(910037495, true, true, ref lASource, CatPhraseCallback);
            DialogManager.SetDialogOptionActiveStatus(80100, 2, true);
        }
    }

    IEnumerator Appear()
    {
        // All child renderers are turned on, including mSprite's.
        Renderer[] lRenderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer lRRenderer in lRenderers)
        {
            lRRenderer.enabled = true;
        }
           
        int index = GetCloserIndex();

        transform.position = new Vector3(mStartPoints[index].x, mStartPoints[index].y, transform.position.z);
        transform.localScale = new Vector3(mScales[index], mScales[index], 1.0f);

		if(mIzonePositions.Length > index)
		{
			mZone.mGoToLookPosition = mZone.mGoToPickPosition = mZone.mTalkPosition = mZone.mObjectCenter = mIzonePositions[index];
		}
        
        // The aid position uses the chosen destination, not the start point.
        mZone.SetAidPosition(mDestinations[index]);

        Vector3 destination = new Vector3(mDestinations[index].x, mDestinations[index].y, transform.position.z);
        Vector3 startDirection = (destination - transform.position).normalized;
        Vector3 tmpDirection = startDirection;
        Vector3 startPosition = transform.position;
        float elapsedTime = 0.0f;
        float startTime = Time.time;

        if (mvWalkingLeft)
        {
            mSprite.FlipX();
        }

        mSprite.Play();

        // Same end test as a walk that stops once it overshoots: the loop exits on the first frame
        // the fresh direction points against the starting one, one frame past the destination.
        while (Vector3.Dot(tmpDirection, startDirection) >= 0.0f)
        {
            transform.position = startPosition + (elapsedTime * mSpeed * startDirection);
            yield return null;
            tmpDirection = (destination - transform.position).normalized;
            elapsedTime = Time.time - startTime;
        }  

        // After the walk the sit clip plays. GatoSentado then switches to the breathing loop and
        // removes itself as completion delegate, so that switch happens only once.
        yield return null;
        mSprite.Play("GatoSentarse");
        mSprite.animationCompleteDelegate = GatoSentado;

    }

    public void GatoSentado(tk2dAnimatedSprite sprite , int index)
    {
        mSprite.Play("GatoRespirando");
        mSprite.animationCompleteDelegate = null;
    }

    /// <summary>
    /// Picks the spot whose destination, not start point, lies nearest the player by squared
    /// distance, keeping the earlier index on ties. Example: player at (0,0) and destinations
    /// (100,0) and (0,50) give 10000 and 2500, so the result is 1. It returns 0 when mStartPoints
    /// is empty, and mDestinations[0] must then still exist.
    /// </summary>
    public int GetCloserIndex()
    {
        Vector3 lPlayerPos = CharacterController2D.GetCharacter().transform.position;
        
        float lMinDistance = float.MaxValue;
        int lIndex = 0;

        for (int i = 0; i < mStartPoints.Length; i++)
        {
            float lRDistance = Vector3.SqrMagnitude(mDestinations[i] - lPlayerPos);
            if (lRDistance < lMinDistance)
            {
                lIndex = i;
                lMinDistance = lRDistance;
            }
        }

        // A destination left of its start point marks the walk as leftward, so Appear flips the
        // sprite.
        mvWalkingLeft = mDestinations[lIndex].x - mStartPoints[lIndex].x < 0.0f;

        return lIndex;
    }

    public void CatPhraseCallback()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        InputManager.Pop();
    }

    /// <summary>
    /// Unsetting DeathCatActive makes the next WaitForGameData run hide the cat and its zone.
    /// </summary>
    public void DisableDeathCat()
    {
        GameData.UnsetVariable("DeathCatActive");
		mSprite.GetComponent<Renderer>().enabled = false;
        mSprite.gameObject.SetActive(false);
        mZone.SetStatus(false);
        mZone.SetVisibility(false);
    }

    void OnDrawGizmosSelected()
    {
        if (mStartPoints == null || mDestinations == null)
        {
            return;
        }

        Gizmos.color = Color.blue;
        for (int i = 0; i < mStartPoints.Length; i++)
        {
            Gizmos.DrawWireSphere(mStartPoints[i], 50.0f);
        }

        Gizmos.color = Color.red;
        for (int i = 0; i < mDestinations.Length; i++)
        {
            Gizmos.DrawWireSphere(mDestinations[i], 50.0f);
        }

        Gizmos.color = Color.white;
        for (int i = 0; i < mIzonePositions.Length; i++)
        {
            Gizmos.DrawWireSphere(mIzonePositions[i], mIzonePositions[i].z);
        }
    }

}
