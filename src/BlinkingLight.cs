/*
 * Flashes every renderer under this object on and off using a charge-and-drain counter advanced on
 * a 0.03 s coroutine tick. While the light is off, energy climbs toward mCapacity. Reaching it
 * turns the renderers on and adds a random bonus. Draining back below capacity turns them off, and
 * each switch plays "Blink".
 */
using UnityEngine;
using System.Collections;

public class BlinkingLight : MonoBehaviour
{
    private const float kTimeStep = 0.03f;

	public  float   mIntensity     = 0.1f;
	public  float   mCapacity      = 1;
    public Vector2  mUnloadRange   = Vector2.zero;
    public Vector2  mDurationRange = Vector2.zero;

    private float   mCurrentEnergy;
    private float   mUnloadSpeed;

    private Renderer[] mRenderers;

    void Start()
	{
        mRenderers = GetComponentsInChildren<Renderer>();
		SetVisibility( false );

        SoundReference.Play("Zumbido");
        StartCoroutine("CustomUpdate");
	}

    IEnumerator CustomUpdate()
    {
        while (true)
        {
            if (mCurrentEnergy >= mCapacity)
            {
                mCurrentEnergy -= kTimeStep * mUnloadSpeed;

                if (mCurrentEnergy < mCapacity)
                {
                    SoundReference.Play("Blink");
                    SetVisibility(false);
                }
            }
            else
            {
                mCurrentEnergy += kTimeStep * mIntensity;

                if (mCurrentEnergy >= mCapacity)
                {
                    SoundReference.Play("Blink");
                    SetVisibility(true);
                    // Worked example: intensity 0.1 adds 0.003 per tick, so going from 0 to
                    // capacity 1 takes about 334 ticks (at least ~10 s). A roll of 3 then adds
                    // 0.3, and an unload speed of 0.5 drains 0.015 per tick, so the light stays on
                    // for 20 ticks.
                    mCurrentEnergy += mIntensity * Random.Range(mDurationRange.x, mDurationRange.y);
                    // With the default zero ranges, both the bonus and the unload speed are 0, so
                    // once lit the light stays on.
                    mUnloadSpeed = Random.Range(mUnloadRange.x, mUnloadRange.y);
                }
            }

            yield return new WaitForSeconds(kTimeStep);
        }
    }

    public void SetVisibility(bool visibility)
    {
        for (int i = 0; i < mRenderers.Length; ++i)
        {
            mRenderers[i].enabled = visibility;
        }
    }
}
