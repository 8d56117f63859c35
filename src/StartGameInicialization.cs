using System;
using UnityEngine;
using UnityEngine.Advertisements;
using SmartLocalization;


public class StartGameInicialization : MonoBehaviour
{

    /// <summary>
    /// Startup order: localization is set up before preferences load. Any exception is swallowed so
    /// startup continues.
    /// </summary>
    void Awake()
    {
        try
        {
            Everyplay.Initialize();
            InicializeLocalization();
            PlayerPrefsManager.FirstTimeLoad();
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            }

            //init manager in order to load saved information
            var store = Assets.Scripts.Store.MiceInvasionStore.Instance;
            var gameCenter = GameCenter.Instance;
            if (PlayerPrefsManager.ShowSignInPage)
            {
                Application.LoadLevel("SignInScene");
            }
        }
        catch (Exception)
        {
        }
    }

    void InicializeLocalization()
    {
        LanguageManager.SetDontDestroyOnLoad(); //if you don't do this, you will have to add this class to any scene you want to use localization
        LanguageManager languageManager = LanguageManager.Instance;
        // Falls back to the default language when the system language is not supported.
        SmartCultureInfo supportedSystemLanguage = languageManager.GetSupportedSystemLanguage();
        if (supportedSystemLanguage != null)
        {
            languageManager.ChangeLanguage(supportedSystemLanguage);
        }

    }
}
