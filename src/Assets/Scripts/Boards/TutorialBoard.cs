/*
 * Shows a level's tutorial pages from levelInformation one at a time, each with a title, a
 * description and an image. Start loads the sprite sheets and draws item 0. ButtonClick then
 * changes shownInformationId and either redraws through SetBoardInformation or, past the last
 * item, records the tutorial as seen, destroys the board and resumes the game. Unit and Shot items
 * fill a four-slot stat panel from StatsContainer and show InfoContainer, while other items show
 * StoryContainer with a single image. Update keeps the info panel tall enough for the description
 * until isHightSet is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

using Assets.Scripts;
using Assets.Scripts.XMLEntities;
using Assets.Scripts.StatsSettings;
using Assets.Scripts.Store;

using SmartLocalization;

namespace Assets.Scripts.Boards
{
    public class TutorialBoard : MonoBehaviour
    {
        /// <summary>
        /// Pages in display order, indexed by shownInformationId.
        /// </summary>
        public List<InformationItem> levelInformation;
        public GameObject CatDefender;
        public GameObject PreviousButton;

        public GameObject InfoContainer;
        public GameObject StoryContainer;

        public Text TitleText;
        public Text DescriptionText;
        public RectTransform DescriptionRect;
        public RectTransform InfoPanelRect;

        public GameObject[] InfoIcons;

        /// <summary>
        /// Filled by LoadSprites before any page is drawn: _icons holds the stat icons, _units is
        /// indexed by a Unit's Rank and _shots by a Shot's Kind.
        /// </summary>
        private Sprite[] _icons;
        private Sprite[] _units;
        private Sprite[] _shots;

        private int shownInformationId;

        /// <summary>
        /// Cleared on each page change and set when the board closes; while it is false, Update
        /// keeps fitting the info panel to the description.
        /// </summary>
        private bool isHightSet;

        void Start()
        {
            // With no items, nothing is loaded or drawn and the board keeps what its prefab shows.
            if (levelInformation != null && levelInformation.Count() > 0)
            {
                LoadSprites();
                SetBoardInformation();
            }
        }

        void Update()
        {
            if(!isHightSet)
            {
                // A description height of zero leaves the panel untouched.
                if (DescriptionRect.sizeDelta.y > 0)
                {
                    // This is the base panel height without a description, so a description 210
                    // tall makes the panel 800.
                    float originalHeight = 590f;

                    // sizeDelta is written only when the sum differs, so a settled layout is not
                    // reassigned every frame.
                    if (DescriptionRect.sizeDelta.y + originalHeight != InfoPanelRect.sizeDelta.y)
                    {
                        InfoPanelRect.sizeDelta = new Vector2(InfoPanelRect.sizeDelta.x, originalHeight + DescriptionRect.sizeDelta.y);
                    }
                }
            }
        }

        private void SetBoardInformation()
        {
            // shownInformationId must be inside the list, because ButtonClick closes the board
            // before the index can pass the end.
            InformationItem info = levelInformation[shownInformationId];

            LoadTutorialTexts(info);
            bool isIcons = LoadIcons(info);
            LoadImage(info);

            // isIcons is true only for Unit and Shot items, so exactly one of the two containers
            // is visible.
            InfoContainer.SetActive(isIcons);
            StoryContainer.SetActive(!isIcons);
        }

        private void LoadTutorialTexts(InformationItem info)
        {
            // Both texts are looked up by key in the current language.
            string titleText = LanguageManager.Instance.GetTextValue(info.GetTitleKey());
            string descriptionText = LanguageManager.Instance.GetTextValue(info.GetDescriptionKey());

            TitleText.text = titleText;
            DescriptionText.text = descriptionText;
        }

        private bool LoadIcons(InformationItem info)
        {
            bool isIcons = false;
            int[] iconsIds = null;
            string[] iconsValues = null;

            // The exact runtime type is compared, so a class derived from Unit or Shot falls
            // through and gets no icons.
            if (info.GetType() == typeof(Unit))
            {
                isIcons = true;
                // Rank serves as the MouseType value used to look up this mouse's stats.
                MouseType type = (MouseType)(info as Unit).Rank;
                var unitStats = StatsSettings.StatsContainer.Mice[type];

                string bonusText = LanguageManager.Instance.GetTextValue(string.Format("MouseBonus.{0}", unitStats.Bonus.ToString()));
                // A Reload bonus gets a minus sign, any other bonus a plus, and None shows only
                // its localized name; a BonusValue of 0.25 gives "name + 25%".
                if(unitStats.Bonus == MouseBonusEnum.Reload)
                {
                    bonusText = string.Format("{0} - {1:0}%", bonusText, unitStats.BonusValue * 100);
                }
                else if(unitStats.Bonus != MouseBonusEnum.None)
                {
                    bonusText = string.Format("{0} + {1:0}%", bonusText, unitStats.BonusValue * 100);
                }

                // The Drummer gets a different damage icon from the other mice.
                int damageIcon = type == MouseType.Drummer ? 6 : 7;
                
                // Entries are indices into _icons, one for each InfoIcons slot 0 to 3, and they
                // pair position by position with iconsValues.
                iconsIds = new int[4] { 5, damageIcon, 1, 0 };
                iconsValues = new string[4] { unitStats.Health.ToString(), unitStats.Damage.ToString(),
                    unitStats.Reload.ToString(), bonusText };

                // For units, slot 3 shows the bonus as text and switches off the image that shots
                // use.
                InfoIcons[3].transform.Find("Text").gameObject.SetActive(true);
                InfoIcons[3].transform.Find("ImageBonus").gameObject.SetActive(false);
            }
            else if (info.GetType() == typeof(XMLEntities.Shot))
            {
                isIcons = true;
                // Kind serves as the CannonShot value for the stats lookup and for the bonus icon.
                var shot = (CannonShot)(info as XMLEntities.Shot).Kind;
                var shotStats = StatsSettings.StatsContainer.CannonShots[shot];

                iconsIds = new int[4] { 4, 1, 8, 0 };

                // Distance is a fraction shown as a percentage, so 0.75 shows as "75%". Slot 3
                // gets no text because it shows an icon instead.
                iconsValues = new string[4] { shotStats.Damage.ToString() + " / " + shotStats.SecondaryDamage.ToString(),
                    shotStats.Reload.ToString(), string.Format("{0:0}%", shotStats.Distance * 100), null};
                InfoIcons[3].transform.Find("Text").gameObject.SetActive(false);
                Transform t = InfoIcons[3].transform.Find("ImageBonus");
                if (t != null)
                {
                    t.gameObject.SetActive(true);
                    // Bonus icons start at index 10 in _icons and follow CannonShot order, so shot
                    // value 2 uses index 12.
                    int bonusIconIndex = 10 + (int)shot;
                    GameObjectHelper.SetObjectComponentImage(t.gameObject, _icons[bonusIconIndex]);
                }
            }

            if (isIcons)
            {
                if (iconsIds != null)
                {
                    // InfoIcons needs at least four slots, because both arrays hold four entries.
                    for (int i = 0; i < iconsIds.Length; i++)
                        GameObjectHelper.SetObjectChildImage(InfoIcons[i], _icons[iconsIds[i]], "Image");
                }

                if (iconsValues != null)
                {
                    for (int i = 0; i < iconsValues.Length; i++)
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(InfoIcons[i], iconsValues[i], "Text");
                }
            }

            return isIcons;
        }

        private void LoadImage(InformationItem info)
        {
            Sprite sprite = null;

            // Unit and Shot pages take a frame from the preloaded sheets, while Tutorial and Story
            // pages load one sprite by path each time they are shown.
            if (info.GetInfoType() == TutorialEnum.Unit)
            {
                sprite = _units[(info as Unit).Rank];
            }
            else if (info.GetInfoType() == TutorialEnum.Shot)
            {
                sprite = _shots[(info as XMLEntities.Shot).Kind];
            }
            else if (info.GetInfoType() == TutorialEnum.Tutorial)
            {
                sprite = Resources.Load<Sprite>(info.GetImagePath());
            }
            else if (info.GetInfoType() == TutorialEnum.Story)
            {
                sprite = Resources.Load<Sprite>(info.GetImagePath());
            }

            // If no sprite was found, the previous page's image stays in place.
            if (sprite != null)
            {
                if (info.GetInfoType() == TutorialEnum.Unit || info.GetInfoType() == TutorialEnum.Shot)
                {
                    GameObjectHelper.SetObjectChildImage(InfoContainer, sprite, "ImageContainer/Image");
                }
                else
                {
                    GameObjectHelper.SetObjectChildImage(StoryContainer, sprite, "Image");
                }
            }
        }

        private void LoadSprites()
        {
            bool isIcons = false;
            // Only the first Unit item's and the first Shot item's image paths are loaded, and
            // later items of the same kind index into those same sheets.
            foreach (var info in levelInformation)
            {
                if (info.GetInfoType() == TutorialEnum.Unit)
                {
                    isIcons = true;
                    if (_units == null)
                    {
                        _units = Resources.LoadAll<Sprite>(info.GetImagePath());
                    }
                }
                else if (info.GetInfoType() == TutorialEnum.Shot)
                {
                    isIcons = true;
                    if (_shots == null)
                    {
                        _shots = Resources.LoadAll<Sprite>(info.GetImagePath());
                    }
                }
            }
            // The stat icon sheet is loaded only if some item uses the icon panel.
            if (isIcons)
            {
                _icons = Resources.LoadAll<Sprite>("Images/Encyclopedia/InfoIcons");
            }
        }

        /// <summary>
        /// direction is added to the current index, so +1 moves forward and -1 moves back.
        /// </summary>
        public void ButtonClick(int direction)
        {
            shownInformationId += direction;
            // Moving past the last item ends the tutorial instead of drawing a page.
            if (levelInformation.Count <= shownInformationId)
            {
                PlayerPrefsManager.TutorialShown(GameManager.LevelNumber);

                // Stops Update from resizing a board that is about to be destroyed.
                isHightSet = true;
                gameObject.SetActive(false);
                Destroy(gameObject);
                CatDefender.SetActive(true);
                // Showing CatDefender and clearing IsGameStopped hand control back to gameplay.
                GameManager.IsGameStopped = false;
            }
            else
            {
                // Lets Update fit the panel to the new page's description.
                isHightSet = false;
                SetBoardInformation();
            }

            // This still runs after Destroy, because Unity removes the object at the end of the
            // frame; the back button is hidden on the first page.
            PreviousButton.SetActive(shownInformationId > 0);
        }
    }
}
