/*
 * Tracks stars earned by completing models, unlocks a random free voucher model once three stars
 * are held, and keeps this progress both in the local save and in a cloud slot keyed by
 * VOUCHER_CLOUD_ID. Each new completion through UpdateVouchers(string) adds a star, may unlock a
 * reward, saves locally and uploads an encoded string, while RewardSeen spends three stars.
 * SyncVouchers loads the cloud copy, and DecodeData compares its timestamp and contents with local
 * state before adopting it, sometimes after asking the user. Cloud results arrive as events and
 * flow into DataUpdated and DataSynced, whose own handlers clear the in-progress flags.
 */
using Object = System.Object;

using System;
using System.Collections.Generic;
using UnityEngine;

using Debug = UnityEngine.Debug;

public sealed class VoucherManager : SingletonMonoBehaviourPersistent<VoucherManager>
{
    public const int VOUCHER_CLOUD_ID = 1;
    /// <summary>
    /// Stars per reward: RewardSeen subtracts this many, and UpdateVouchers(string) refuses new
    /// completions while AchievedStars is at or above it.
    /// </summary>
    const int STARS_UCOUNT = 3;
    /// <summary>
    /// Separates model names inside a list field of the encoded string.
    /// </summary>
    const char PNAME_SEPARATOR = '%';
    /// <summary>
    /// Separates the five fields: timestamp, total stars, achieved stars, completed models and
    /// unlocked models.
    /// </summary>
    const char DATA_SEPARATOR = '@';
    const int SEPARED_COUNT = 5;
    /// <summary>
    /// Length of a GetTimestamp string: yyyyMMddHHmmssffff is 4+2+2+2+2+2+4 = 18 digits.
    /// </summary>
    const int TIMESTAMP_LENGTH = 18;

    public Action<string> NewModelUnlocked;

    public System.Action<bool> DataSynced;
    public System.Action<bool> DataUpdated;

    /// <summary>
    /// Starts true, so the parameterless UpdateVouchers does nothing until a signed-in upload is
    /// pending or has failed.
    /// </summary>
    bool m_Updated = true;
    /// <summary>
    /// Holds the last sync result; once true, SyncVouchers does nothing more.
    /// </summary>
    bool m_Synced = false;
    bool m_SyncInProgress = false;
    bool m_UpdateInProgress = false;

    string[] m_CompleteExpertModels;
    string[] m_UnlockedModels;

    /// <summary>
    /// Stamp of the last local change, refreshed by EncodeData and, when signed out, by
    /// UpdateCloudData.
    /// </summary>
    string m_LocalTimestamp;
    /// <summary>
    /// Stamp of the last cloud copy adopted by SyncAll.
    /// </summary>
    string m_CloudTimestamp;

    public int AchievedStars { get; private set; }
    public int TotalStars { get; private set; }
    public string[] UnlockedModels
    {
        get
        {
            return m_UnlockedModels;
        }
    }


    protected override void BaseAwake()
    {
        // The object's own handlers are subscribed here, so DataUpdated and DataSynced are not
        // null when invoked directly below.
        DataUpdated += this.OnDataUpdated;
        DataSynced += this.OnDataSynced;
        this.RegisterCloudCallbacks();

        m_Updated = true;
        m_Synced = false;
        m_SyncInProgress = false;

        m_CompleteExpertModels = GameSave.CompletedExperdModels;
        m_UnlockedModels = GameSave.UnlockedModels;
        AchievedStars = GameSave.AchievedStars;
        TotalStars = GameSave.TotalStars;

        m_LocalTimestamp = GameSave.LocalTimestamp;
        m_CloudTimestamp = GameSave.CloudTimestamp;
    }


    protected override void BaseDestroy()
    {
        DataUpdated -= this.OnDataUpdated;
        DataSynced -= this.OnDataSynced;
        this.UnregisterCloudCallbacks();
    }


    /// <summary>
    /// At most one load runs at a time, and none after a successful sync; a failure leaves m_Synced
    /// false so a later call retries.
    /// </summary>
    public void SyncVouchers()
    {
        if (m_Synced)
            return;

        if (m_SyncInProgress)
            return;

        m_SyncInProgress = true;

        this.SyncCloudData();
    }


    /// <summary>
    /// Returns false with nothing changed when a reward is pending, the name is empty or the model
    /// is already completed. Otherwise the name is appended, so [A, B] becomes [A, B, C], a star is
    /// awarded and the change is uploaded.
    /// </summary>
    public bool UpdateVouchers(string pName)
    {
        if (AchievedStars >= STARS_UCOUNT)
            return false;

        if (string.IsNullOrEmpty(pName))
            return false;

        string resultString = Array.Find(m_CompleteExpertModels, item => string.Equals(item, pName));

        if (resultString != null)
            return false;

        int cLength = m_CompleteExpertModels.Length;

        string[] newList = new string[cLength + 1];

        Array.Copy(m_CompleteExpertModels, newList, cLength);
        newList[cLength] = pName;

        m_CompleteExpertModels = newList;

        GameSave.CompletedExperdModels = m_CompleteExpertModels;

        this.CheckAchievedStars();

        this.UpdateCloudData();

        return true;
    }


    /// <summary>
    /// Re-uploads only after the last upload reported failure, and not while a load or another
    /// upload is running.
    /// </summary>
    public void UpdateVouchers()
    {
        if (m_Updated)
            return;

        if (m_UpdateInProgress)
            return;

        if (m_SyncInProgress)
            return;

        this.UpdateCloudData();
    }


    /// <summary>
    /// Spends three stars only if the named model is among the unlocked ones, so 4 stars become 1;
    /// TotalStars is left unchanged.
    /// </summary>
    public void RewardSeen(string pName)
    {
        if (string.IsNullOrEmpty(pName))
            return;

        string resultString = Array.Find(m_UnlockedModels, item => string.Equals(item, pName));

        if (resultString == null)
            return;

        if (AchievedStars >= STARS_UCOUNT)
            AchievedStars -= STARS_UCOUNT;
        else
            return;

        GameSave.AchievedStars = AchievedStars;

        this.UpdateCloudData();
    }


    public bool RewardOwned(string pName)
    {
        if (string.IsNullOrEmpty(pName))
            return false;

        string resultString = Array.Find(m_UnlockedModels, item => string.Equals(item, pName));

        return resultString != null;
    }


    static Predicate<ProductInfo> ach;


    #region CLOUD


    void UploadFailedEvent(string d)
    {
        DataUpdated(false);
    }


    /// <summary>
    /// Results for other cloud keys are ignored here; the failure handlers do not check the key.
    /// </summary>
    void UploadSuccessEvent(int k, string d)
    {
        if (k != VOUCHER_CLOUD_ID)
            return;

        DataUpdated(true);
    }


    void LoadFailedEvent(string d)
    {
        DataSynced(false);
    }


    /// <summary>
    /// DecodeData may replace local state at once or leave it to a popup answer, and
    /// DataSynced(true) is raised either way.
    /// </summary>
    void LoadSuccessEvent(int k, string d)
    {
        if (k != VOUCHER_CLOUD_ID)
            return;

        this.DecodeData(d);

        DataSynced(true);
    }

    void DecodeData(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;

        // Expected layout, for example stamp@4@1@modelA%modelB@modelC: timestamp, total stars,
        // achieved stars, completed list, unlocked list.
        string[] splitted = data.Split(DATA_SEPARATOR);

        if (splitted == null)
            return;

        if (splitted.Length < SEPARED_COUNT)
            return;

        long cvalue = 0;

        // Both stored stamps must be valid 18-digit numbers, or nothing is decoded.
        if (!CompareTimestamps(m_CloudTimestamp, splitted[0], out cvalue))
            return;

        long lvalue = 0;

        if (!CompareTimestamps(m_LocalTimestamp, splitted[0], out lvalue))
            return;

        // The cloud copy is used only when the last adopted cloud stamp is earlier than the
        // incoming one and the local stamp differs from it. Data this device just uploaded carries
        // its own local stamp and is therefore skipped.
        if (cvalue <= 0 || lvalue == 0)
            return;

        int starsTotal = 0;

        if (!Int32.TryParse(splitted[1], out starsTotal))
            return;

        int starsAchieved = 0;

        if (!Int32.TryParse(splitted[2], out starsAchieved))
            return;

        string[] completed = splitted[3].Split(PNAME_SEPARATOR);

        if (completed == null)
            return;

        string[] unlocked = splitted[4].Split(PNAME_SEPARATOR);

        if (unlocked == null)
            return;

        // True when some locally unlocked model is missing from the cloud list; cloud entries that
        // are absent locally are caught by the length checks below.
        bool unlockedChanged = !Array.TrueForAll(m_UnlockedModels, item =>
        {
            return Array.Exists(unlocked, newItem =>
            {
                return String.Equals(newItem, item);
            });
        });

        bool completedChanged = !Array.TrueForAll(m_CompleteExpertModels, item =>
        {
            return Array.Exists(completed, newItem =>
            {
                return String.Equals(newItem, item);
            });
        });

        // Any difference in total, list length, achieved stars or list contents counts as a
        // change, but a cloud total of zero and empty cloud lists do not count as differences in
        // total or length.
        bool check = (starsTotal != TotalStars && starsTotal > 0);
        check |= (completed.Length != m_CompleteExpertModels.Length && completed.Length > 0);
        check |= (unlocked.Length != m_UnlockedModels.Length && unlocked.Length > 0);
        check |= (starsAchieved != AchievedStars);
        check |= completedChanged;
        check |= unlockedChanged;

        if (check)
        {
            // With local progress present, the user chooses: accepting adopts the cloud copy and
            // declining uploads local state over it. With none, the cloud copy is adopted
            // silently.
            if (TotalStars > 0 || m_CompleteExpertModels.Length > 0)
            {
                var vouchersSyncedGui = GuiFrontendTelrotro.ShowScreen<GuiViewPopupAppCloudSynced>();

                if (vouchersSyncedGui != null)
                {
                    vouchersSyncedGui.WaitForUserResponse += delegate (bool state)
                    {
                        if (state)
                            SyncAll(starsTotal, starsAchieved, completed, unlocked, splitted[0]);
                        else
                            UpdateCloudData();
                    };
                }
            }
            else
            {
                this.SyncAll(starsTotal, starsAchieved, completed, unlocked, splitted[0]);
            }
        }
    }


    /// <summary>
    /// Overwrites local stars and copies of both lists with the cloud values, saves each, records
    /// the cloud stamp and raises DataSynced(true); the local stamp is left unchanged.
    /// </summary>
    void SyncAll(int tstars, int astars, string[] compmods, string[] unmod, string stamp)
    {
        int ts = tstars;

        TotalStars = ts;
        GameSave.TotalStars = ts;

        int acs = astars;

        AchievedStars = acs;
        GameSave.AchievedStars = acs;

        m_CompleteExpertModels = new string[compmods.Length];
        System.Array.Copy(compmods, m_CompleteExpertModels, compmods.Length);
        GameSave.CompletedExperdModels = m_CompleteExpertModels;

        m_UnlockedModels = new string[unmod.Length];
        System.Array.Copy(unmod, m_UnlockedModels, unmod.Length);
        GameSave.UnlockedModels = m_UnlockedModels;

        m_CloudTimestamp = stamp;
        GameSave.CloudTimestamp = m_CloudTimestamp;

        DataSynced.Invoke(true);
    }


    string EncodeData()
    {
        // Each encode takes a fresh UTC stamp and stores it as the local stamp, so the uploaded
        // data and m_LocalTimestamp match.
        string tempStamp = GetTimestamp(DateTime.UtcNow);

        GameSave.LocalTimestamp = tempStamp;
        m_LocalTimestamp = tempStamp;

        string data =
            string.Format(
                "{0}{5}{1}{5}{2}{5}{3}{5}{4}",
                m_LocalTimestamp,
                TotalStars,
                AchievedStars,
                String.Join(PNAME_SEPARATOR.ToString(), m_CompleteExpertModels),
                String.Join(PNAME_SEPARATOR.ToString(), m_UnlockedModels),
                DATA_SEPARATOR);

        return data;
    }


    /// <summary>
    /// Adds one achieved and one total star. At three or more achieved stars it unlocks one random
    /// product that has a voucher, is free and is not yet unlocked.
    /// </summary>
    void CheckAchievedStars()
    {
        // set astars
        ++AchievedStars;

        GameSave.TotalStars = ++TotalStars;
        // --

        // set ustars
        if (AchievedStars >= STARS_UCOUNT)
        {
            // Without a fully loaded product index, no reward is chosen and the method returns
            // here.
            if (!ProductIndexLoader.Instance.isFullyLoaded)
                return;

            List<ProductInfo> fullProducts = ProductIndexLoader.Instance.productInfo.FindAll(delegate (ProductInfo item)
            {
                return (item.HasVoucher && item.Free);
            });

            List<ProductInfo> notUnlockedFullProducts = fullProducts.FindAll(delegate (ProductInfo item)
            {
                return (Array.Find(m_UnlockedModels, delegate (string unlocked)
                {
                    return string.Equals(unlocked, item.PackageName);
                }) == null);
            });

            if (notUnlockedFullProducts.Count > 0)
            {
                ProductInfo pInfo = null;

                // Random.Range with int arguments excludes the maximum, so any index from 0 to
                // Count − 1 can be picked.
                if (notUnlockedFullProducts.Count > 1)
                    pInfo = notUnlockedFullProducts[UnityEngine.Random.Range(0, notUnlockedFullProducts.Count)];
                else
                    pInfo = notUnlockedFullProducts[0];

                int cLength = m_UnlockedModels.Length;

                string[] newList = new string[cLength + 1];

                Array.Copy(m_UnlockedModels, newList, cLength);
                newList[cLength] = pInfo.PackageName;

                m_UnlockedModels = newList;

                GameSave.UnlockedModels = m_UnlockedModels;

                if (NewModelUnlocked != null)
                    NewModelUnlocked(pInfo.PackageName);

                // Flags the gift popup and stores the unlocked product name on the persistent info
                // object.
                PersistentInfo.Instance.openGiftPopup = true;
                PersistentInfo.Instance.giftedProduct = pInfo.PackageName;
            }
            else if (NewModelUnlocked != null)
            {
                // When every eligible product is already unlocked, listeners get an empty string.
                NewModelUnlocked(string.Empty);
            }
        }
        // --
        GameSave.AchievedStars = AchievedStars;
    }


    void KeyValueStoreDidChangeEvent(System.Collections.Generic.List<Object> v)
    {
    }


    void RegisterCloudCallbacks()
    {
        GPGManager.updateCloudDataForKeyFailedEvent += UploadFailedEvent;
        GPGManager.updateCloudDataForKeySucceededEvent += UploadSuccessEvent;
        GPGManager.loadCloudDataForKeyFailedEvent += LoadFailedEvent;
        GPGManager.loadCloudDataForKeySucceededEvent += LoadSuccessEvent;
    }


    void UnregisterCloudCallbacks()
    {
        GPGManager.updateCloudDataForKeyFailedEvent -= UploadFailedEvent;
        GPGManager.updateCloudDataForKeySucceededEvent -= UploadSuccessEvent;
        GPGManager.loadCloudDataForKeyFailedEvent -= LoadFailedEvent;
        GPGManager.loadCloudDataForKeySucceededEvent -= LoadSuccessEvent;
    }


    /// <summary>
    /// When signed in, the data is marked not updated and a freshly encoded string is uploaded,
    /// with the result arriving through the upload events. When signed out, only the local stamp is
    /// refreshed and success is reported at once.
    /// </summary>
    void UpdateCloudData()
    {
        m_UpdateInProgress = true;

        if (PlayGameServices.isSignedIn())
        {
            m_Updated = false;

            PlayGameServices.setStateData(EncodeData(), VOUCHER_CLOUD_ID);
            PlayGameServices.updateCloudDataForKey(VOUCHER_CLOUD_ID, true);
        }
        else
        {
            GameSave.LocalTimestamp = m_LocalTimestamp = GetTimestamp(DateTime.UtcNow);

            DataUpdated(true);
        }
    }


    void SyncCloudData()
    {
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.loadCloudDataForKey(VOUCHER_CLOUD_ID, true);
        }
        else
        {
            // An immediate failed sync also clears m_SyncInProgress through OnDataSynced.
            DataSynced(false);
        }
    }


    void OnDataSynced(bool synced)
    {
        m_SyncInProgress = false;
        m_Synced = synced;
    }


    void OnDataUpdated(bool updated)
    {
        m_UpdateInProgress = false;
        m_Updated = updated;
    }

    #endregion


    #region STATIC_UTILS


    /// <summary>
    /// Digits of the time from the year down to ten-thousandths of a second, so later times compare
    /// as larger numbers.
    /// </summary>
    static string GetTimestamp(DateTime time)
    {
        return time.ToString("yyyyMMddHHmmssffff");
    }


    /// <summary>
    /// Fails unless both strings are non-empty, 18 characters long and parse as long; value is then
    /// 1 if t1 is earlier, 0 if equal and −1 if later.
    /// </summary>
    static bool CompareTimestamps(String t1, String t2, out long value)
    {
        value = 0;

        if (string.IsNullOrEmpty(t1))
            return false;

        if (string.IsNullOrEmpty(t2))
            return false;

        if (t1.Length != TIMESTAMP_LENGTH)
            return false;

        if (t2.Length != TIMESTAMP_LENGTH)
            return false;

        return SelectSubDatePart(t1, t2, ref value);
    }


    /// <summary>
    /// Returns 1 when v1 is smaller, so a result of 1 means the first stamp is older.
    /// </summary>
    static long CompareInts(long v1, long v2)
    {
        return v1 == v2 ? 0 : (v1 < v2 ? 1 : -1);
    }


    static bool SelectSubDatePart(String s1, String s2, ref long value)
    {
        long v1 = 0;
        if (!long.TryParse(s1, out v1))
            return false;

        long v2 = 0;
        if (!long.TryParse(s2, out v2))
            return false;

        value = CompareInts(v1, v2);

        return true;
    }

    #endregion
}
