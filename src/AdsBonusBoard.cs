/*
 * A pop-up board that offers a bonus in return for watching a video ad. Awake caches the child
 * text and image, the scene's InfoBox and a localized title. The caller must set Amount and
 * BonusType before calling Inicialize, which fills in the description and picture. ClickOk shows
 * the ad and grants the bonus on the cat defender only if the video finished. ClickCancel and the
 * end of the ad both lead to AdsBonusBoardClose, which resumes play or brings back a Tutorial and
 * then destroys the board.
 */
using Assets.Scripts;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdsBonusBoard : MonoBehaviour
{
    private Text _descriptionText;
    private Image _image;
    private GameObject _infoBox;

    public int Amount { get; set; }
    public VideoBonusEnum BonusType { get; set; }

    // Use this for initialization
    void Awake()
    {
        this._descriptionText = this.transform.Find("Description").GetComponent<Text>();
        this._image = this.transform.Find("Panel/ItemImage").GetComponent<Image>();
        this._infoBox = GameObject.Find("InfoBox");

        var title = LanguageManager.Instance.GetTextValue("VideoBonusBoard.Title");
        this.transform.Find("Title").GetComponent<Text>().text = title;
    }


    /// <summary>
    /// Life uses a one-argument format string with Amount. Any other type looks up its localized
    /// ammo name from "Tutorial." plus the enum name (for example "Tutorial.Shell") and passes
    /// Amount and that name.
    /// </summary>
    public void Inicialize()
    {
        if (this.BonusType == VideoBonusEnum.Life)
        {
            _descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("VideoBonusBoard.DescriptionLife"), this.Amount);
        }
        else
        {
            var ammo = LanguageManager.Instance.GetTextValue("Tutorial." + this.BonusType.ToString());
            _descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("VideoBonusBoard.DescriptionAmmo"), this.Amount, ammo);
        }

        var sprites = Resources.LoadAll<Sprite>(Helper.GetShotInfoPath());
        // The enum's integer value indexes the loaded sprite array, so the order of VideoBonusEnum
        // must match the order of sprites on the shot-info sheet.
        _image.sprite = sprites[(int)this.BonusType];
    }

    /// <summary>
    /// If InfoBox has no "Tutorial" child, the defender is shown and the game is unpaused.
    /// Otherwise the tutorial is reactivated, and resuming the game is left to it.
    /// </summary>
    void AdsBonusBoardClose()
    {
        Transform tutorialTransform = this._infoBox.transform.Find("Tutorial");
        if (tutorialTransform == null)
        {
            SceneObjectsKeeper.Singleton.CatDefender.gameObject.SetActive(true);
            GameManager.IsGameStopped = false;
        }
        else
        {
            tutorialTransform.gameObject.SetActive(true);
        }

        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    void AddBonus()
    {
        var catDefender = SceneObjectsKeeper.Singleton.CatDefender;

        if (this.BonusType == VideoBonusEnum.Life)
        {
            // A life bonus raises the maximum and then heals to the new maximum. For example, max
            // 100 with Amount 20 becomes max 120 and health 120.
            catDefender.MaxCatHealth += this.Amount;
            catDefender.Health = catDefender.MaxCatHealth;
            catDefender.UpdateProgressHealth();
        }
        else
        {
            // The ammo slot is chosen by the bonus enum's integer value, so CurrentAmmo must be
            // ordered like VideoBonusEnum.
            catDefender.CurrentAmmo[(int)this.BonusType].Quantity += this.Amount;
            catDefender.CurrentAmmo[(int)this.BonusType].RedrawTextComponent();
        }
    }

    public void ClickCancel()
    {
        AdsBonusBoardClose();
    }

    public void ClickOk()
    {
        ShowOptions options = new ShowOptions();
        // The bonus is granted only for a video that was watched to the end.
        options.resultCallback = result =>
        {
            if (result == ShowResult.Finished)
            {
                AddBonus();
            }
            // The board closes for every result, including a skipped or failed video.
            AdsBonusBoardClose();
        };
        Advertisement.Show(null, options);
    }
}
