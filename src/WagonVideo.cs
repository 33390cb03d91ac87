/*
 * Plays the wagon video with a randomly chosen subtitle phrase faded in over it, then calls a
 * level-load callback when the video ends or a click skips it. RunWagonAnimation enables the
 * component so Update polls for clicks, pushes cinematic input mode, and starts DelayedText.
 * DelayedText fades, starts the video, disables the main camera, waits, then shows the phrase
 * whole or in timed chunks. Phrase IDs are drawn from two numeric ranges, and the last few picks
 * per group are kept in save data to avoid repeats.
 */
using System.Collections;
using UnityEngine;

public class WagonVideo : MonoBehaviour
{
    public delegate void LoadLevelCallback();

    public tk2dTextMesh mText;
    public string mVideoName = "vagon";
    public float mTextStart = 2.0f, mTextEnd = 14.0f;
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so each End value is reached only through
    /// GetNext's wrap-around scan.
    /// </summary>
    public int mGroupAStart = 110046876, mGroupAEnd = 110046893;
    public int mPhraseToAvoidUntilChapter3 = 110046878;
    public int mGroupBStart = 110046894, mGroupBEnd = 110046915;

    private LoadLevelCallback mvCallback;

    string[] mChunks;
    float[] mChunkTimes;
    int mChunkIndex;

    private void Awake()
    {
        // Kept disabled until RunWagonAnimation, so Update does not poll for skip clicks outside
        // the cinematic.
        enabled = false;
    }

    private void Update()
    {
        if (InputManager.IsLeftButtonPressed(0))
        {
            // Stops DelayedText, FadeChunks and any fades, so no text reappears after the skip.
            StopAllCoroutines();
            StartCoroutine("Skip");
        }
    }

    IEnumerator Skip()
    {
        enabled = false;
        // A zero speed falls back to the default, and with the component now disabled that default
        // is 2, a half-second fade.
        StartCoroutine("FadeText", new Vector2(0, 0));
        // The callback is copied and cleared, so if the video ends during the half-second wait,
        // EndMethod finds null and the level loads only once.
        LoadLevelCallback callback = mvCallback;
        mvCallback = null;
        SecondaryCamera.sInstance.FadeOut(0.5f, null);
        yield return new WaitForSeconds(0.5f);
        // Balances the Push in RunWagonAnimation; EndMethod pops only when the callback is still
        // set, so exactly one path pops.
        InputManager.Pop();
        callback();
    }


    public void RunWagonAnimation(LoadLevelCallback callback)
    {
        this.enabled = true;
        mvCallback = callback;
        InputManager.Push(InputManager.ControlMode.CINEMATICS);
        StartCoroutine("DelayedText");
    }

    IEnumerator DelayedText()
    {
        // Fade out to have a clean fade in/out when the video is shown with the blur shader
        SecondaryCamera.sInstance.FadeOut(0.2f);
        // The wait is slightly longer than the 0.2 s fade, so the screen is fully faded before the
        // video starts.
        yield return new WaitForSeconds(0.25f);
        VideoPlayer.PlayVideo(mVideoName, EndMethod, 1);

        while (!VideoPlayer.IsPlaying())
            yield return null;

        // Fade in the blur shader
        SecondaryCamera.sInstance.FadeIn(0.05f);

        // The video length drives how long each chunk stays on screen when the phrase is split.
        float videoDuration = VideoPlayer.GetVideoLength(mVideoName);

        // Disable the camera
        GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
        mainCam.GetComponent<Camera>().enabled = false;

        yield return new WaitForSeconds(mTextStart);

        string phrase = XMLTextReader.GetPhrase(GetRandomPhrase()).mText;

        if (DialogAction.MustBeCut(phrase))
        {
            // Cut the phrases into small chunks
            DialogAction.CutPhrases(phrase, videoDuration, ref mChunks, ref mChunkTimes);

            // Each shown string is measured and the mesh corrected before the text is committed.
            Vector2 bounds = mText.GetMeshDimensionsForString(mChunks[0]);
            RatioCorrection(mText, bounds);
            mText.text = mChunks[0];
            // Chunk 0 is shown now; FadeChunks continues from index 1.
            mChunkIndex = 1;
            mText.Commit();
            StartCoroutine("FadeChunks");
        }
        else
        {
            Vector2 bounds = mText.GetMeshDimensionsForString(phrase);
            RatioCorrection(mText, bounds);
            mText.text = phrase;
            mText.Commit();
            // In fade-in mode the speed component is ignored; the -1 only marks it as unused.
            StartCoroutine("FadeText", new Vector2(1, -1));
        }
        // With the defaults of 2 and 14, the text is hidden 12 s after it appears, whether or not
        // all chunks were shown.
        yield return new WaitForSeconds(mTextEnd - mTextStart);
        HideText();
    }


    protected void HideText()
    {
        // This also stops FadeChunks and any fade in progress, since it runs as the last step of
        // DelayedText.
        StopAllCoroutines();
        StartCoroutine("FadeText", new Vector2(0, 0.5f));
    }


    public void RatioCorrection(tk2dTextMesh textMesh, Vector2 dimensions)
    {
        float currentAspect = (float)Screen.width / Screen.height;

        // At 16:9 (within 0.01) the text is left unchanged.
        if (Mathf.Abs(currentAspect - 1.7777778f) < .01f)
        {
            return;
        }

        float newOrthographicSize = Camera2D.sInstance.mDesignOrtographicSize * 1.7777778f;
        float hVisible = newOrthographicSize * (1.0f / Camera2D.sInstance.GetComponent<Camera>().aspect);

        // Example at 4:3: with design size S, hVisible is S·1.778/1.333 = 1.333S, so the text
        // moves up by (1.333S − S)/2 ≈ 0.167S.
        textMesh.transform.position += new Vector3(0, (hVisible - Camera2D.sInstance.mDesignOrtographicSize) * 0.5f, 0);

        //Modify size to make fit
        float currentSize = SecondaryCamera.sInstance.GetComponent<Camera>().orthographicSize * SecondaryCamera.sInstance.GetComponent<Camera>().aspect;
        // The ratio of the secondary camera's half-width to the 16:9-equivalent size scales x and
        // y uniformly.
        float incrementRatio = currentSize / newOrthographicSize;
        float newScale = textMesh.transform.localScale.x * incrementRatio;
        textMesh.transform.localScale = new Vector3(newScale, newScale, 1);
    }

    protected int GetRandomPhrase()
    {
        // The group of phrases to avoid, is the one used more times
        // 80% group A
        int percent = Random.Range(0, 100);
        // Random.Range(0, 100) yields 0–99, so 22 values (0–5 and 60–75) pick group B and 78 pick
        // group A.
        if (percent <= 5 || (percent >= 60 && percent <= 75))
            return GetValidPhrase(false);
        else return GetValidPhrase(true);
    }

    protected int GetValidPhrase(bool groupA)
    {
        int[] usedPhrases = GetUsedPhrases(groupA);
        int phraseIndex = 0;
        if (groupA)
            phraseIndex = Random.Range(mGroupAStart, mGroupAEnd);
        else phraseIndex = Random.Range(mGroupBStart, mGroupBEnd);

        // If the phrase was used then we need to iterate to find one that was not
        for (int i = 0; i < usedPhrases.Length; i++)
        {
            if (phraseIndex == usedPhrases[i])
            {
                // Only the first match matters; GetNext then looks for an ID absent from the whole
                // used list.
                phraseIndex = GetNext(groupA, i, phraseIndex, usedPhrases);
                break;
            }
        }

        // workaround para no decir en Monlunes 1 o 2 "Bueno el otro día no hablamos del el castrador. Acuérdate
        if (groupA && mPhraseToAvoidUntilChapter3 == phraseIndex && GameData.GetMondayNumber() < 3)
            phraseIndex = GetValidPhrase(groupA);

        // The chosen ID is recorded even when GetNext found no unused one and returned a repeat.
        SaveUsedPhrases(groupA, phraseIndex, usedPhrases);
        return phraseIndex;
    }

    protected int GetNext(bool groupA, int index, int avoidValue, int[] phrases)
    {
        int inf = (groupA) ? mGroupAStart : mGroupBStart;
        int sup = (groupA) ? mGroupAEnd : mGroupBEnd;

        // Example: start S, end E, avoid v. It scans v+1..E inclusive, then wraps to S..v-1,
        // returning the first ID not in the used list.
        for (int i = avoidValue + 1; i <= sup; i++)
        {
            if (!PhrasesContains(i, phrases))
                return i;
        }

        for (int i = inf; i < avoidValue; i++)
        {
            if (!PhrasesContains(i, phrases))
                return i;
        }

        // If there is no more phrases we return the same
        return avoidValue;
    }

    protected bool PhrasesContains(int idValue, int[] phrases)
    {
        for (int i = 0; i < phrases.Length; i++)
        {
            if (phrases[i] == idValue) return true;
        }
        return false;
    }

    protected int[] GetUsedPhrases(bool groupA)
    {
        string group = GetGroupString(groupA);
        // With nothing saved yet, an empty list means no ID is avoided.
        if (!SaveGameManager.ContainsKey(group)) return (new int[0]);
        string phrases = SaveGameManager.GetString(group);
        // The stored format is space-separated IDs, as written by SaveUsedPhrases.
        string[] usedOnes = phrases.Split(' ');

        int[] result = new int[usedOnes.Length];

        for (int i = 0; i < result.Length; i++)
        {
            result[i] = int.Parse(usedOnes[i]);
        }

        return result;
    }

    protected string GetGroupString(bool groupA)
    {
        if (groupA)
            return "GroupAPhrases";
        else return "GroupBPhrases";
    }

    protected void SaveUsedPhrases(bool groupA, int newValue, int[] usedOnes)
    {
        string s = string.Empty;

        if (usedOnes.Length == 0)
        {
            s = newValue.ToString();
        }
        else
        {
            // the two last ones
            for (int i = ((usedOnes.Length - 2) > 0 ? (usedOnes.Length - 2) : 0); i < usedOnes.Length; i++)
            {
                s += usedOnes[i].ToString() + " ";
            }

            // the new value
            s += newValue.ToString();
        }

        SaveGameManager.SetString(GetGroupString(groupA), s);
    }

    private IEnumerator FadeChunks()
    {
        StartCoroutine("FadeText", new Vector2(1, -1));
        // Each chunk time is how long that chunk stays up before the next swap begins.
        yield return new WaitForSeconds(mChunkTimes[0]);

        while (mChunkIndex < mChunks.Length)
        {
            StartCoroutine("FadeText", new Vector2(0, 3));
            // Fading out at speed 3 takes about 0.33 s from full alpha, so the text is invisible
            // before it is replaced.
            yield return new WaitForSeconds(0.34482756f); // The fast fading time
            mText.text = mChunks[mChunkIndex];
            mText.Commit();
            StartCoroutine("FadeText", new Vector2(1, -1));

            // If there are more chunks than times, the loop stops after showing this chunk.
            if (mChunkIndex >= mChunkTimes.Length) break;

            yield return new WaitForSeconds(mChunkTimes[mChunkIndex]);
            mChunkIndex++;
        }
    }

    /// <summary>
    /// p.x = type of fading (0 out, 1 in)
    /// p.y = speed
    /// </summary>
    private IEnumerator FadeText(Vector2 p)
    {
        // Fade-in runs at a fixed 0.5 alpha per second, about 2 s from fully transparent.
        bool fadeIn = (p.x == 1);

        Color c = mText.GetComponent<Renderer>().material.color;

        if (fadeIn)
        {
            while (c.a < 1)
            {
                c.a += Time.deltaTime * 0.5f;
                if (c.a > 1) c.a = 1;
                mText.GetComponent<Renderer>().material.color = c;
                yield return null;
            }
        }
        /* Else fade out */
        else
        {
            // The default speed is 0.5 while the cinematic runs and 2 once disabled, for example
            // after a skip; a positive p.y overrides both.
            float speed = (enabled) ? 0.5f : 2.0f;
            if (p.y > 0) speed = p.y;
            while (c.a > 0)
            {
                c.a -= Time.deltaTime * speed;
                if (c.a < 0) c.a = 0;
                mText.GetComponent<Renderer>().material.color = c;
                yield return null;
            }
        }
    }

    public void EndMethod()
    {
        if (mvCallback != null)
        {
            // The guard makes this a no-op after Skip has cleared the callback. Input is popped
            // only after the callback has run.
            enabled = false;
            mvCallback();
            InputManager.Pop();
        }
    }
}
