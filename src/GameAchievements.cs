/*
 * Keeps achievement progress locally as percentages from 0 to 100, mirrors it to the Achievements
 * service (which takes 0–1 fractions), and saves it as JSON through GameSave. The first read of
 * Instance creates the singleton and loads saved progress, merging it by maximum and then
 * repairing entries. ReportAchievement updates local and remote progress, uploads, saves, and may
 * show a popup at completion. SyncLocalAchievements reconciles both sides by the larger value.
 * Destroying the singleton calls Achievements.Done.
 */
using UnityEngine;
using ClassExtension;
using ObjectExtension;
using System;

public class GameAchievements : ScriptableObject
{
    public class AchievementsData
    {
        /// <summary>
        /// D holds the achievement id and V its progress percentage.
        /// </summary>
        public class AchievementValue
        {
            public E_AchievementID D;
            public float V;

            /// <summary>
            /// Gives JSON deserialization a parameterless constructor; the real id is filled in
            /// afterwards from the data.
            /// </summary>
            public AchievementValue()
            {
                D = E_AchievementID.CreatePhoto;
                V = 0.0f;
            }

            public AchievementValue(E_AchievementID id, float percent)
            {
                D = id;
                SetValue(percent);
            }
            
            public float GetValue()
            {
                return V;
            }
            
            public void SetValue(float value)
            {
                V = value;
            }
            
            public E_AchievementID GetID()
            {
                return D;
            }
        }

        public AchievementValue[] Values;

        /// <summary>
        /// Entry i gets id (E_AchievementID)i, so the enum values must run 0..n-1 without gaps;
        /// RepairConsistency relies on the same index-equals-id rule.
        /// </summary>
        public AchievementsData()
        {
            int achievementsCount = System.Enum.GetValues(typeof(E_AchievementID)).Length;
            Values = new AchievementValue[achievementsCount];

            for(int i = 0; i < Values.Length; ++i)
                Values[i] = new AchievementValue((E_AchievementID)i, 0.0f);
        }

        /// <summary>
        /// Finds the entry with a linear search and stores the value unclamped; an id with no entry
        /// is ignored.
        /// </summary>
        public bool SetAchievementProgress(E_AchievementID id, float percent)
        {
            bool ret = false;

            AchievementValue result = Array.Find(Values, (AchievementValue obj) => obj.D == id);
            if (result != null)
            {
                result.SetValue(percent);
            }

            return ret;
        }
        
        /// <summary>
        /// Returns 0 for an id that has no entry.
        /// </summary>
        public float GetAchievementProgress(E_AchievementID id)
        {
            float ret = 0.0f;

            AchievementValue result = Array.Find(Values, (AchievementValue obj) => obj.D == id);
            if (result != null)
            {
                ret = result.GetValue();
            }

            return ret;
        }

        public bool ExistAchievement(E_AchievementID id)
        {
            bool ret = false;
            
            AchievementValue result = Array.Find(Values, (AchievementValue obj) => obj.D == id);
            if (result != null)
            {
                ret = true;
            }

            return ret;
        }
        
        public int GetAchievementsCount()
        {
            return Values.Length;
        }


        //repair stripped data
        public void RepairConsistency()
        {
            // For example, if saved data put id 3 at index 2, entry 2 is relabelled id 2 and its
            // progress is reset to 0. Values above 100.9 or below 0 also become 0, which leaves a
            // small margin above 100.
            for (int n = 0; n < GetAchievementsCount(); ++n)
            {
                //repair wrong order in array
                if (Values[n].D != (E_AchievementID)n)
                {
                    Values[n].D = (E_AchievementID)n;
                    Values[n].SetValue(0.0f);
                }

                //repair wrong value in array
                if (Values[n].GetValue() > 100.9f || Values[n].GetValue() < 0.0f)
                {
                    Values[n].SetValue(0.0f);
                }
            }
        }

    }

    private static GameAchievements m_Instance;


    private AchievementsData m_Achievements = new AchievementsData();

    public static GameAchievements Instance
    {
        get
        {
            if(m_Instance == null)
            {
                // LoadLocalAchievements is reached through Instance only after m_Instance is
                // assigned, so the getter does not recurse.
                m_Instance = CreateInstance<GameAchievements>();
                Instance.LoadLocalAchievements();
                DontDestroyOnLoad(m_Instance);
            }
            return m_Instance;
        }
    }

    public void AttemptToLogUser(System.Action<bool/*successfully logged*/> callback)
    {
        // When the user is logged in and progress is already downloaded, neither branch runs and
        // the callback is never invoked.
        if(!Achievements.IsUserLogged())
        {
            Achievements.Init();
            Achievements.LogUser(callback);
        }

        else if (!Achievements.IsDownloadedAchievementsProgresses()) // no local, but current profile or not synced
            Achievements.LogUser(callback);
    }

	public bool IsUserLogged()
	{
		return Achievements.IsUserLogged();
	}

    public float GetAchievementProgress(E_AchievementID achievementID)
    {
        return m_Achievements.GetAchievementProgress(achievementID); // Game Center no longer used
    }

    public bool IsAchievementUnlocked(E_AchievementID achievementID)
    {
        // Before remote progress is downloaded, local progress decides: 99.9995 counts as
        // unlocked, while 99.99 does not.
        return (Achievements.IsDownloadedAchievementsProgresses()) ? Achievements.IsAchievementUnlocked(achievementID) : (Mathf.Abs(GetAchievementProgress(achievementID) - 100.0f) < 0.001f);
    }

    public void ReportAchievement(E_AchievementID achievementID, float progress, GuiFrontend frontend, bool clamp = true)
    {
        // With clamp false, out-of-range values are stored as given; the next load resets values
        // above 100.9 or below 0 to 0.
        if (clamp)
            progress = Mathf.Clamp(progress, 0.0f, 100.0f);

        m_Achievements.SetAchievementProgress(achievementID, progress); // Game Center no longer used

        // Converts to a fraction, so 100 becomes 1.0 for the service.
        Achievements.SetAchievementProgress(achievementID, progress/100.0f);
        Achievements.UploadAchievements(true, false);

            SaveLocalAchievements();

        // Shows the popup only for a completed achievement that has a name id other than -1.
        if (null != frontend && progress > 99.999f && GameAchievementsNames.GetAchievementName(achievementID) != -1)
        {
            GuiViewPopUpAchievement LevelEndNewAchievement = frontend.GetView<GuiViewPopUpAchievement>(true);

            if(!LevelEndNewAchievement.FastIsNull())
                LevelEndNewAchievement.ShowPopUpAchievement(GameAchievementsNames.GetAchievementName(achievementID));
        }
    }



    public void SaveLocalAchievements()
    {
        string data = LitJson.JsonMapper.ToJson(m_Achievements);
		GameSave.SaveAchievementsMeta("Al", data);
    }

    public void LoadLocalAchievements()
    {
		// Nothing is merged when there is no saved data, but RepairConsistency still runs.
		string loadedData = GameSave.LoadAchievementsMeta("Al");

        if (!String.IsNullOrEmpty(loadedData))
        {
            AchievementsData localData = new AchievementsData();
            localData = LitJson.JsonMapper.ToObject<AchievementsData>(loadedData);
            // Iterates over the saved entries, so saved arrays of a different length still merge.
            // Ids missing from the current data are skipped, and saved values only raise progress,
            // never lower it.
            for (int n = 0; n < localData.GetAchievementsCount(); ++n)
            {
                E_AchievementID id = localData.Values[n].D;
                if (m_Achievements.ExistAchievement(id))
                {
                    float currProg = m_Achievements.GetAchievementProgress(id);
                    float savedProg = localData.GetAchievementProgress(id);

                    if (currProg < savedProg)
                        m_Achievements.SetAchievementProgress(id, savedProg);
                }
            }
        }
        m_Achievements.RepairConsistency();
    }

    //sync achievements with gpp
    //(depricated? - all local progress save to local data -> no need to report stored data on start)
    public void SyncLocalAchievements()
    {
        if (!Achievements.IsDownloadedAchievementsProgresses())
            Achievements.UploadAchievements(true , false);

        for (int n = 0; n < m_Achievements.GetAchievementsCount(); ++n)
        {
            E_AchievementID id = m_Achievements.Values[n].D;

            float localProg = m_Achievements.Values[n].GetValue();

            float GGPlayProg = Achievements.GetAchievementProgress(id) * 100.0f; // GGP store data as 0-1

            if (GGPlayProg > localProg)
                localProg = GGPlayProg;

            if (localProg > 0.0f) // report only non-zero progresses
            {
                m_Achievements.SetAchievementProgress(id, localProg);
                Achievements.SetAchievementProgress(id, localProg / 100.0f);
            }
        }
        Achievements.UploadAchievements(true, false);
        SaveLocalAchievements();
    }

    private void OnDestroy()
    {
        // Only the registered singleton shuts down the service, so extra instances can be
        // destroyed without affecting it.
        if(m_Instance == this)
        {
            Achievements.Done();
        }
    }
}
