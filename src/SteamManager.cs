/*
 * A single persistent manager starts the Steamworks.NET API, runs its callbacks every frame, shuts
 * it down when the owning instance is destroyed and unlocks achievements by index. Reading
 * Instance or Initialized creates the manager on demand, and its Awake does the setup.
 * UnlockAchievement looks an entry up in a local table and sends the entry's enum member name to
 * Steam, so those names are the achievement API names.
 */
using UnityEngine;
using System;
using System.Text;
using Steamworks;

/// <summary>
/// A small helper that connects to the native Steamworks API and unlocks achievements.
/// </summary>
class SteamManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or OnEnable and cleared by OnDestroy only when the instance being destroyed is
    /// the one stored here.
    /// </summary>
    private static SteamManager s_instance;
    /// <summary>
    /// True only after SteamAPI.Init succeeded, and it gates the warning hook, the per-frame
    /// callbacks, achievement unlocks and shutdown.
    /// </summary>
    private bool m_bInitialized;
    /// <summary>
    /// Keeping the delegate in a field keeps it reachable for as long as the native side may call
    /// it.
    /// </summary>
    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    private static SteamManager Instance
    {
        get
        {
            // AddComponent runs Awake right away, so the new object has already tried to
            // initialize before this getter returns.
            return s_instance ?? (new GameObject("SteamManager")).AddComponent<SteamManager>();
        }
    }

    public static bool Initialized
    {
        get
        {
            return Instance.m_bInitialized;
        }
    }

    /// <summary>
    /// The member name is the string sent to Steam, and the position is the index UnlockAchievement
    /// expects.
    /// </summary>
    public enum Achievement : int
    {
        ACH_00_START_CHAPTER_1,
        ACH_01_START_CHAPTER_2,
        ACH_02_START_CHAPTER_3,
        ACH_03_START_CHAPTER_4,
        ACH_04_START_CHAPTER_5,
        ACH_05_START_CHAPTER_6,
        ACH_06_START_CHAPTER_7,
        ACH_07_ENDING,
        ACH_08_HINT_BOOK_UNLOCKED,
        ACH_09_KILLED_X_CATS,
        ACH_10_SCARECROW_COMPLETED,
        ACH_11_HINT_BOOK_NOT_USED,
        ACH_12_FEED_DOOMRIDERS,
        ACH_13_RING_SOLD,
        ACH_14_HALL_TEST_ONE_TRY,
        ACH_15_BOOKS_SECURITYMECHANISM_ONE_TRY,
        ACH_16_BOGS_PASSWORD_SAID,
        ACH_17_FEEDED_PIDGEONS_THREE_TIMES,
        ACH_18_COOCKING_MECHANISM_ONE_TRY,
        ACH_19_FINAL_CONVERSATION_ONE_TRY,
        ACH_20_VAGABOND_NOT_GIVEN_HINT_CHAPTER_2
    };

    /// <summary>
    /// Entries follow the enum order one to one, so index 13 is ACH_13_RING_SOLD, for example.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[]
    {
        new Achievement_t(Achievement.ACH_00_START_CHAPTER_1, "Day 1: A box full of junk and too much free time", "Complete the prologue"),
        new Achievement_t(Achievement.ACH_01_START_CHAPTER_2, "Day 2: Excuse me, am I trapped in time already?","Complete episode 1"),
        new Achievement_t(Achievement.ACH_02_START_CHAPTER_3 , "Day 3: Mortimer’s dungeon","Complete episode 2"),
        new Achievement_t(Achievement.ACH_03_START_CHAPTER_4 , "Day 4: Officer Hicks, give me that ring","Complete episode 3"),
        new Achievement_t(Achievement.ACH_04_START_CHAPTER_5 , "Day 5: Till the Magnumatic do us part","Complete episode 4"),
        new Achievement_t(Achievement.ACH_05_START_CHAPTER_6 , "Day 6: ‘You smoke? No thanks, I’m trying to quit","Complete episode 5"),
        new Achievement_t(Achievement.ACH_06_START_CHAPTER_7 , "Day 7: The final barbecue","Complete episode 6"),
        new Achievement_t(Achievement.ACH_07_ENDING , "It’s over","Beat the whole game"),
        new Achievement_t(Achievement.ACH_08_HINT_BOOK_UNLOCKED , "Chicken","Unlock the hints system"),
        new Achievement_t(Achievement.ACH_09_KILLED_X_CATS, "Cat murderer", "Hit the “kill kitty” button XX times"),
        new Achievement_t(Achievement.ACH_10_SCARECROW_COMPLETED , "Perfectionist","You made a complete scarecrow"),
        new Achievement_t(Achievement.ACH_11_HINT_BOOK_NOT_USED , "Old school","Beat the game without using the hints system"),
        new Achievement_t(Achievement.ACH_12_FEED_DOOMRIDERS , "Bad friend","Feed the Horsemen"),
        new Achievement_t(Achievement.ACH_13_RING_SOLD, "Cursed", "Sell the ring"),
        new Achievement_t(Achievement.ACH_14_HALL_TEST_ONE_TRY , "Lover of The Trilogy","You didn’t fail any question in HAL’s game"),
        new Achievement_t(Achievement.ACH_15_BOOKS_SECURITYMECHANISM_ONE_TRY , "Survival horror lover","Beat the puzzle of the drawers and the books on your first try."),
        new Achievement_t(Achievement.ACH_16_BOGS_PASSWORD_SAID , "Gort salutes you","Tell Bogs the password"),
        new Achievement_t(Achievement.ACH_17_FEEDED_PIDGEONS_THREE_TIMES , "Three meals a day","Feed the pigeons three times"),
        new Achievement_t(Achievement.ACH_18_COOCKING_MECHANISM_ONE_TRY , "Brainiac","Beat the hot plate puzzle on your first try"),
        new Achievement_t(Achievement.ACH_19_FINAL_CONVERSATION_ONE_TRY , "Good friend","Beat the final conversation choosing only the correct answers"),
        new Achievement_t(Achievement.ACH_20_VAGABOND_NOT_GIVEN_HINT_CHAPTER_2 , "I want no spoilers","Beat the puzzle of the Sci-Fi Con sign without the bum’s help")
    };

    public class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        /// <summary>
        /// Set only locally by UnlockAchievement and never read back from Steam here.
        /// </summary>
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You can use this class to store
        /// information, that doesn't get stored by Steam (Steamworks.NET internal)
        /// to display it in your Steam menu.
        /// </summary>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    /// <summary>
    /// Receives Steam warning text and discards it.
    /// </summary>
    static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
    }

    /// <summary>
    /// This is a gameobject, that always exists across all other scenes, you can easily customize it to fit your needs
    /// </summary>
    void Awake()
    {
        // Only one instance of SteamManager at a time!
        if (s_instance != null)
        {
            // The duplicate is destroyed, and its OnDestroy sees it is not s_instance, so it
            // leaves Steam running for the original.
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        DontDestroyOnLoad(gameObject);

        if (!Packsize.Test())
        {
            // If either Steamworks.NET self-check fails, the object removes itself and
            // m_bInitialized stays false.
            Destroy(gameObject);
            return;
        }

        if (!DllCheck.Test())
        {
            Destroy(gameObject);
            return;
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it.

            if (SteamAPI.RestartAppIfNecessary(Steamworks.AppId_t.Invalid))
            {
                // A true result means Steam will launch the game itself, so this copy quits.
                Application.Quit();
                return;
            }
        }
        catch (System.DllNotFoundException e)
        { // We catch this exception here, as it will be the first occurence of it.
            // On either exception the object stays alive but uninitialized, so Update and
            // UnlockAchievement do nothing.
            return;
        }
        catch (System.Exception e)
        {
            return;
        }
           

        // Initializes the Steamworks API
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Destroy(gameObject);
            return;
        }
    }

    void OnEnable()
    {
        if (s_instance == null)
        {
            // Takes the slot back if it is empty.
            s_instance = this;
        }

        if (!m_bInitialized)
            return;

        // The hook is installed only once per instance, even if the component is enabled again.
        if (m_SteamAPIWarningMessageHook == null)
        {
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }
    }

    void OnDestroy()
    {
        // Only the owning instance shuts Steam down, and only if Init succeeded.
        if (s_instance != this)
            return;

        s_instance = null;

        if (!m_bInitialized)
            return;

        SteamAPI.Shutdown();
    }

    void Update()
    {
        // Callbacks run every frame, so a paused or disabled manager delays Steam results.
        if (!m_bInitialized)
            return;

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();

    }

    public static void UnlockAchievement(int achievementIndex)
    {
        // s_instance is checked first because reading Initialized would otherwise create a manager
        // on demand.
        if (s_instance == null)
        {
            return;
        }

        if (!Initialized)
        {
            return;
        }

		Achievement_t pAchievement = s_instance.m_Achievements [achievementIndex];
        {
            pAchievement.m_bAchieved = true;
        }

        // Index 13, for example, sends "ACH_13_RING_SOLD", and StoreStats then commits the change.
        SteamUserStats.SetAchievement(pAchievement.m_eAchievementID.ToString());
        SteamUserStats.StoreStats(); // Pops up the little Steam overlay (as long as it is not disabled or not operational)
    }

}
