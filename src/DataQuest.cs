/*
 * Keeps progress for three quests in static, shared objects whose properties read and write
 * PlayerPrefs on every access. Only isActionQuest lives in memory. Quest 2 tracks five separate
 * map-pass flags and counts them, and it also keeps an indexed pass flag under a different key
 * family. Quests 4 and 5 each store a progress count and a map number that defaults to 5.
 */
using UnityEngine;

public class DataQuest {
    public DataQuest()
    {

    }


    /// <summary>
    /// These are created when the type loads and are shared by all callers. They cache nothing,
    /// because every property reads PlayerPrefs each time.
    /// </summary>
    public static InfoQuest2 Quest2 = new InfoQuest2();
    public static InfoQuest4 Quest4 = new InfoQuest4();
    public static InfoQuest5 Quest5 = new InfoQuest5();

    public class InfoQuest2
    {
        /// <summary>
        /// This flag is not persisted, so it starts as false on every run.
        /// </summary>
        public bool isActionQuest = false;

        /// <summary>
        /// Each flag is stored as 1 or 0. A key that was never set reads as false.
        /// </summary>
        public bool passMap1{ get { return PlayerPrefs.GetInt("Quest2PassMap1") == 1; } set { PlayerPrefs.SetInt("Quest2PassMap1", value ? 1 : 0); } }
        public bool passMap2 { get { return PlayerPrefs.GetInt("Quest2PassMap2") == 1; } set { PlayerPrefs.SetInt("Quest2PassMap2", value ? 1 : 0); } }
        public bool passMap3 { get { return PlayerPrefs.GetInt("Quest2PassMap3") == 1; } set { PlayerPrefs.SetInt("Quest2PassMap3", value ? 1 : 0); } }
        public bool passMap4 { get { return PlayerPrefs.GetInt("Quest2PassMap4") == 1; } set { PlayerPrefs.SetInt("Quest2PassMap4", value ? 1 : 0); } }
        public bool passMap5 { get { return PlayerPrefs.GetInt("Quest2PassMap5") == 1; } set { PlayerPrefs.SetInt("Quest2PassMap5", value ? 1 : 0); } }

        public int Count
        {
            get
            {
                // Each call reads five keys. For example, if maps 1 and 3 are passed, the count is
                // 2.
                int count = 0;
                if (passMap1)
                    count++;
                if (passMap2)
                    count++;
                if (passMap3)
                    count++;
                if (passMap4)
                    count++;
                if (passMap5)
                    count++;
                return count;
            }
        }
        public bool GetPassQuestMap(int indexMap)
        {
            // The "PassQuest2"+index keys are separate from the "Quest2PassMapN" keys, so
            // SetPassQuestMap(1, true) changes neither passMap1 nor Count.
            return PlayerPrefs.GetInt("PassQuest2" + indexMap) == 1;
        }
        public void SetPassQuestMap(int indexMap, bool pass)
        {
            PlayerPrefs.SetInt("PassQuest2" + indexMap, pass ? 1 : 0);
        }
    }
    public class InfoQuest4
    {
        public bool isActionQuest = false;
        public int CountQuest { get { return PlayerPrefs.GetInt("CountQuest4"); } set { PlayerPrefs.SetInt("CountQuest4", value); } }
        /// <summary>
        /// Returns 5 until a value has been stored. CountQuest starts at 0.
        /// </summary>
        public int MapAction { get { return PlayerPrefs.GetInt("MapActionQuest4", 5); } set { PlayerPrefs.SetInt("MapActionQuest4", value); } }
    }
    public class InfoQuest5
    {
        public bool isActionQuest = false;
        public int CountQuest { get { return PlayerPrefs.GetInt("CountQuest5"); } set { PlayerPrefs.SetInt("CountQuest5", value); } }
        public int MapAction { get { return PlayerPrefs.GetInt("MapActionQuest5", 5); } set { PlayerPrefs.SetInt("MapActionQuest5", value); } }
    }
}
