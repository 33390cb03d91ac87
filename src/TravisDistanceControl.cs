/*
 * Lets an NPC wander only while a tracked transform is far from it. Startup waits for GameData; if
 * the coin is already obtained, it locks the NPC and disables the component for good. Otherwise
 * Update compares the planar squared distance with mSqrDistance each frame, toggling between
 * random movement and the reversed arm clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class TravisDistanceControl : MonoBehaviour
{    
    public NPC mNPC;
    public tk2dAnimatedSprite mArm;
    public Transform mRandalTransform;
    public string mSpriteName = "moneda0001";
    public string mAnimName = "TravisMonedaBrazo";
    public float mSqrDistance = 1000.0f;


    bool mActive;

    void Start()
    {
        StartCoroutine("Startup");
    }

    IEnumerator Startup()
    {        
        while (GameData.GetInstance() == null)
        {
            yield return null;
        }
        yield return null;

        if (!GameData.IsSetVariable("MonedaConseguida_4"))
        {
            mArm.Play(mAnimName + "INV");
            mActive = false;
            mNPC.StopRandom();
            yield break;
        }
        enabled = false;
        mNPC.StopRandom();
        mNPC.SetFullLock(true);

    }

    void Update()
    {
        if (!mNPC.GetStatus() || GameData.IsSetVariable("MonedaConseguida_4") || Time.timeScale == 0)
        {
            return;
        }

        // Z is ignored; only x and y count, so height differences never change the result.
        Vector2 vector = new Vector2(mRandalTransform.position.x - transform.position.x, mRandalTransform.position.y - transform.position.y);
        // Squared values avoid a square root: the default 1000 is a radius of about 31.6 units,
        // which the gizmo draws.
        if (Vector2.SqrMagnitude(vector) > mSqrDistance)
        {
            // mActive makes each transition fire once rather than every frame.
            if (!mActive)
            {
                mActive = true;
                mNPC.StartRandom(true);
            }
        }
        else if (mActive)
        {
            mArm.Play(mAnimName + "INV");
            mActive = false;
            mNPC.StopRandom();
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, Mathf.Sqrt(mSqrDistance));
    }
}
