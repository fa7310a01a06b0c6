using UnityEngine;

namespace SmartLocalization
{
    /// <summary>
    /// The game's texts: GetText reads the current language's table through LanguageManager, and
    /// ChoseLang switches between English and Russian, kept in PlayerPrefs "lang" ("en"/"ru").
    /// </summary>
    public class Localisation : MonoBehaviour
    {
        public static Localisation instance;

        void Awake()
        {
            if (instance != null) { Destroy(gameObject); return; }
            instance = this;
            DontDestroyOnLoad(gameObject);
            LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetString("lang", "en"));
        }

        public string GetText(string key)
        {
            return LanguageManager.Instance.GetTextValue(key);
        }

        public void ChoseLang()
        {
            string lang = PlayerPrefs.GetString("lang", "en") == "en" ? "ru" : "en";
            PlayerPrefs.SetString("lang", lang);
            PlayerPrefs.Save();
            LanguageManager.Instance.ChangeLanguage(lang);
        }
    }
}
