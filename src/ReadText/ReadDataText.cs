/*
 * Loads tab-separated key/value text files into dictionaries, one per linkText slot. It serves the
 * dictionary whose slot equals the saved language's SystemLanguage number. The first instance to
 * wake loads the files and persists across scenes, and later ones are destroyed. Instance can also
 * find a scene instance and load it on demand. Setting Language saves it and makes every SetText
 * resolve its key again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ReadText
{
    public class ReadDataText : MonoBehaviour
    {
        private static ReadDataText instance;
        /// <summary>
        /// Static, so once any instance has woken it stays true for the rest of the run.
        /// </summary>
        public static bool runtime = false;

        public static ReadDataText Instance
        {
            get
            {
                // Finds an instance in the scene on first use and loads its files.
                if (instance == null)
                {
                    instance = FindObjectOfType<ReadDataText>();
                    instance.Init();
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Slot i holds the table read from linkText[i]; a slot with no file stays null.
        /// </summary>
        public Dictionary<string, string>[] listDataText = new Dictionary<string, string>[300];

        public SystemLanguage Language
        {
            get
            {
                return (SystemLanguage)PlayerPrefs.GetInt("SaveLanguage", (int)SystemLanguage.English);
            }
            // Saves the new value, then refreshes existing SetText objects so they read it.
            set
            {
                PlayerPrefs.SetInt("SaveLanguage", (int)value);
                SetText[] list = FindObjectsOfType<SetText>();
                foreach (SetText text in list)
                {
                    text.ReloadKey();
                }
            }

        }

        public Dictionary<string, string> DataText
        {
            get
            {
                // The saved language's integer value picks the slot, so linkText must follow
                // SystemLanguage numbering.
                int indexLanguage = (int)Language;
                return listDataText[indexLanguage];
            }
        }

        public string[] linkText;


        private bool reload;

        /// <summary>
        /// Calling this again reads no file already loaded, since ReadText skips filled slots.
        /// </summary>
        public void Init()
        {
            Instance = this;
            ReadText(linkText);
        }

        // Use this for initialization
        private void Awake()
        {
            if (!runtime)
            {
                runtime = true;
                Init();
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(gameObject);
            }

        }

        private string[] textLine;

        /// <summary>
        /// Paths are relative to Application.dataPath. Each line splits at tabs: the first field,
        /// Unicode-normalized, is the key and the second is the value. Every line must contain a
        /// tab, and the first line with a given key wins.
        /// </summary>
        private void ReadText(string[] linkText)
        {
            if (linkText == null)
            {
                return;
            }

            for (int i = 0; i < linkText.Length; i++)
            {
                if (linkText[i] != null && linkText[i].Length > 0)
                {
                    if (listDataText[i] == null || reload)
                    {
                        reload = false;

                        string pathToken = Application.dataPath + "/" + linkText[i];
                        textLine = File.ReadAllLines(pathToken);

                        listDataText[i] = new Dictionary<string, string>();

                        for (int j = 0; j < textLine.Length; j++)
                        {
                            string[] words = textLine[j].Split('\t');
                            string key = words[0].Normalize();
                            if (!listDataText[i].ContainsKey(key))
                            {
                                listDataText[i].Add(key, words[1]);
                            }
                        }
                    }
                }
            }
        }
    }
}
