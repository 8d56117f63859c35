/*
 * Asks once at startup whether to sign in to the game service and records the answer. Either
 * choice turns off the sign-in page, stores whether to sign in automatically, loads the start
 * scene and saves preferences; Yes also starts the sign-in.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SignInSceneController : MonoBehaviour
{
    public Text GameCenterQuestion;
    public MenuManager MenuManagerScript;
    // Use this for initialization
	void Start () {
	    var serviceName = LanguageManager.Instance.GetTextValue("Options.AndroidGameCenter");
        var questionText = LanguageManager.Instance.GetTextValue("SignInScene.SignIn");
        // The localized question text contains a format placeholder, which is filled with the
        // localized service name.
        GameCenterQuestion.text = string.Format(questionText, serviceName);
	}
	
    public void ClickYes()
    {
        PlayerPrefsManager.ShowSignInPage=false;
        PlayerPrefsManager.AutomaticSignIn = true;
        GameCenter.Instance.SignIn();
        MenuManagerScript.LoadScene("StartScene");
        PlayerPrefsManager.Save();
    }

    public void ClickNo()
    {
        PlayerPrefsManager.ShowSignInPage = false;
        PlayerPrefsManager.AutomaticSignIn = false;
        MenuManagerScript.LoadScene("StartScene");
        PlayerPrefsManager.Save();
    }
}
