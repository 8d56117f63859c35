using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class RateUsController : MonoBehaviour {
    public ResultBoard resultBoard { get; set; }

	// Use this for initialization
	void Awake () {
        // Recording is paused while the dialog is open and resumed in CloseDialog, both guarded by
        // the same support check.
        if(Everyplay.IsSupported()){
            Everyplay.PauseRecording();
        }
	}
	
    public void RateUsButtonClick()
    {
        Helper.RateUsOpenLink();
        CloseDialog();
    }

    public void CloseButtonClick()
    {
        CloseDialog();
    }

    void CloseDialog()
    {
        // Recording that the question was shown means it is not asked again, whether the player
        // rated or closed.
        PlayerPrefsManager.RateUsQuestion = true;
        this.gameObject.SetActive(false);
        // The end dialogs and animation run only when a result board was assigned.
        if (resultBoard != null)
        {
            resultBoard.SetEndDialogsActive();
            GameManager.Instance.ShowEndAnimation();

        }
        if(Everyplay.IsSupported()){
            Everyplay.ResumeRecording();
        }
        Destroy(this.gameObject);
    }
}
