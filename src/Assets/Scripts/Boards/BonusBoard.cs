/*
 * A reward board that grants or announces a prize chosen by selectedShowcase. For Shell, Start
 * adds a random number of shells to the saved stock, updates the in-scene cannon ammo and shows
 * the amount. For the three uniform values, it shows the uniform picture and a fixed text. Awake
 * needs Description and Panel/ItemImage children and a Button on the same object, whose click
 * listener is added there and removed in OnDestroy. Clicking hands the showcase to the ResultBoard
 * under InfoBox, removes this board, and either resumes the game with CatDefender or reactivates
 * the Tutorial.
 */
using Assets.Scripts.Defender;
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Boards
{
    public class BonusBoard : MonoBehaviour
    {
        public ProductShowcaseEnum selectedShowcase;
        public GameObject CatDefender;

        private Text _descriptionText;
        private Image _itemImage;
        private GameObject _infoBox;

        // Use this for initialization
        void Awake()
        {
            _descriptionText = this.transform.Find("Description").GetComponent<Text>();
            _itemImage = this.transform.Find("Panel/ItemImage").GetComponent<Image>();
            this._infoBox = GameObject.Find("InfoBox");

            AddOnClickListener();
        }

        private void Start()
        {
            switch (this.selectedShowcase)
            {
                case ProductShowcaseEnum.Shell:
                    var cannonAmmos = FindObjectsOfType<CannonAmmoScript>();
                    // Takes the first CannonAmmoScript in the scene whose ShotType is Shell. Only
                    // that one counter is refreshed below.
                    var cannonShell = cannonAmmos.Where(a => a.ShotType == CannonShot.Shell).FirstOrDefault();

                    var sprites = Resources.LoadAll<Sprite>(Helper.GetShotInfoPath());
                    // The shot-info sheet is indexed by CannonShot.
                    _itemImage.sprite = sprites[(int)CannonShot.Shell];

                    // The integer overload of Random.Range excludes its upper bound, so 2 to 7
                    // shells are granted.
                    int shellAdded = UnityEngine.Random.Range(2, 8);
                    var shellText = LanguageManager.Instance.GetTextValue("Tutorial.Shell");

                    PlayerPrefsManager.AddShells(shellAdded);
                    // The in-scene count is set from the saved total rather than incremented, so
                    // the display matches storage. For example, stored 5 plus 3 added shows 8.
                    cannonShell.Quantity = PlayerPrefsManager.ShellQuantity;
                    cannonShell.RedrawTextComponent();
                    _descriptionText.text = string.Format(LanguageManager.Instance.GetTextValue("BonusBoard.WeaponText"), shellAdded, shellText);
                    break;

                case ProductShowcaseEnum.Italian:
                case ProductShowcaseEnum.Walkdeck:
                case ProductShowcaseEnum.Wurzbourg:
                    // The resource path is built from the enum name, and the first sprite at that
                    // path is used as the picture.
                    var imagePath = Helper.GetMouseUniformInfoPath(this.selectedShowcase.ToString());
                    sprites = Resources.LoadAll<Sprite>(imagePath);

                    _itemImage.sprite = sprites[0];

                    _descriptionText.text = LanguageManager.Instance.GetTextValue("BonusBoard.UniformText");

                    break;

                // Any other showcase leaves the image and description as they are in the prefab.
                default:
                    break;
            }
        }

        private Button _button;
        private void OnDestroy()
        {
            if (_button != null)
            {
                _button.onClick.RemoveAllListeners();
                _button = null;
            }
        }
        private void AddOnClickListener()
        {
            _button = this.GetComponent<Button>();
            _button.onClick.AddListener(() =>
            {
                // ResultBoard is looked up by name at click time, so InfoBox/ResultBoard must
                // exist when the board is clicked.
                ResultBoard resultBoard = GameObject.Find("InfoBox").transform.Find("ResultBoard").GetComponent<ResultBoard>();
                resultBoard.ProductShowCase = this.selectedShowcase;
         
                this.gameObject.SetActive(false);
                // Unity defers Destroy to the end of the frame, so the rest of this handler still
                // runs and can use _infoBox and CatDefender.
                Destroy(this.gameObject);

                Transform tutorialTransform = this._infoBox.transform.Find("Tutorial");
                if (tutorialTransform == null)
                {
                    CatDefender.SetActive(true);
                    GameManager.IsGameStopped = false;
                }
                else
                {
                    tutorialTransform.gameObject.SetActive(true);
                }
            });
        }
    }
}
