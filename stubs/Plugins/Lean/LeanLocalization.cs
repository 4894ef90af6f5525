// Stand-in for Lean Localization's LeanLocalization (plugin stand-in, not the vendor's code): keeps the language list its scene gives it and the current language.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanLocalization : MonoBehaviour
    {
        static LeanLocalization instance;

        public List<string> Languages = new List<string>();
        public string CurrentLanguage;

        public static LeanLocalization Instance
        {
            get { return GetInstance(); }
        }

        // The scene's component is the instance while it lives.
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public static LeanLocalization GetInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("LeanLocalization");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<LeanLocalization>();
            }
            return instance;
        }

        public void SetLanguage(string newLanguage)
        {
            if (Languages.Contains(newLanguage))
            {
                CurrentLanguage = newLanguage;
            }
        }
    }
}
