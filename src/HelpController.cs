/*
 * Builds a scrollable help page whose content depends on the static HelpType: a controls page, a
 * weapons page or a mice page. Start instantiates item prefabs under PanelContainer, fills their
 * texts with localization keys or raw text, and records each item's description RectTransform.
 * Update waits until the UI layout has given the first description a nonzero height. It then
 * restacks everything vertically once, sizes each board to fit its text, and sets the container
 * height to the total. The weapons and mice pages also get an icon legend board from
 * CreateIconsBoard and IconDescription, which read the same icons array that Start loads
 * beforehand.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Help;
using Assets.Scripts.StatsSettings;
using SmartLocalization;
using UnityEngine;

public class HelpController : MonoBehaviour {
    /// <summary>
    /// Static so that a value set before this scene loads is still there when Start reads it; a
    /// value matching no branch leaves the page empty.
    /// </summary>
    public static HelpTypeEnum HelpType;
    public GameObject PageTitle;
    public GameObject PanelContainer;
    public GameObject HelpItemPrefab;
    public GameObject HelpItemBigImagePrefab;
    public GameObject HelpIconsPrefab;
    public GameObject HelpIconsBoardPrefab;
    /// <summary>
    /// Item pictures indexed by the integer value of the shot or mouse type, so the sprite sheet
    /// order must follow the enum values.
    /// </summary>
    private Sprite[] sprites;
    /// <summary>
    /// Info icons looked up by fixed indices both in item slots and in the legend; they must be
    /// loaded before CreateIconsBoard runs.
    /// </summary>
    private Sprite[] icons;
    /// <summary>
    /// Set once the layout pass in Update has run, so that pass happens only a single time.
    /// </summary>
    private bool isHightSet;
    /// <summary>
    /// Base board height for an item before the description height and margin are added.
    /// </summary>
    private int inicialBoardHeight = 542;
    /// <summary>
    /// Filled in Start in creation order; Update stacks the items top to bottom in this same order.
    /// </summary>
    private List<RectTransform> descriptionRects = new List<RectTransform>();
    /// <summary>
    /// Top anchor for the legend board and the first item; Update measures every vertical offset
    /// from its y.
    /// </summary>
    private Vector3 startPosition = new Vector3(292, -177, 0);

    void Start() {
        if (HelpType == HelpTypeEnum.Controls) {
            GameObjectHelper.SetObjectComponentText(PageTitle, "HelpScene.ControlButton");

            HelpItem[] items = new HelpItem[] {
                new HelpItem("Tutorial.Battle", null),
                new HelpItem("Tutorial.Controls", "Images/Encyclopedia/controls"),
                new HelpItem("Tutorial.MouseRow", "Images/Encyclopedia/waves"),
                new HelpItem("Tutorial.NewWeapons", "Images/Encyclopedia/weapons"),
            };
            // These spawn positions are provisional: each item goes 500 lower than the last, and
            // Update later replaces every y.
            Vector3 position = this.startPosition + new Vector3(0, 620, 0);

            foreach (var item in items) {
                Sprite image = null;
                if (item.ImagePath != null) {
                    image = Resources.Load<Sprite>(item.ImagePath);
                }

                GameObject newItem = Instantiate(HelpItemBigImagePrefab, position, Quaternion.identity) as GameObject;
                // Update checks for this name, together with a missing Image child, to give
                // image-less entries a shorter board.
                newItem.name = "controls";
                newItem.transform.SetParent(PanelContainer.transform, false);

                GameObjectHelper.SetObjectChildText(newItem, item.TitleKey, "ItemTitle");
                GameObjectHelper.SetObjectChildText(newItem, item.DescriptionKey, "ItemDescription");
                Transform descriptionTransform = newItem.transform.Find("ItemDescription");
                RectTransform descriptionRect = descriptionTransform.gameObject.GetComponent<RectTransform>();

                if (item.ImagePath != null) {
                    GameObjectHelper.SetObjectChildImage(newItem, image, "Image");
                } else {
                    Transform imageTransform = newItem.transform.Find("Image");
                    RectTransform imageRect = imageTransform.gameObject.GetComponent<RectTransform>();
                    // Moves the description up by the image's height to fill the space the image
                    // would take; an image 300 high lifts the description by 300.
                    descriptionTransform.localPosition = new Vector3(
                        descriptionTransform.localPosition.x,
                        descriptionTransform.localPosition.y + imageRect.sizeDelta.y,
                        descriptionTransform.localPosition.z);
                    // With the Image child gone, Update treats this item as one whose board must
                    // shrink.
                    Destroy(imageTransform.gameObject);
                }

                descriptionRects.Add(descriptionRect);
                position.y -= 500;
            }
        } else if (HelpType == HelpTypeEnum.Weapons) {
            // The icon sheet has to be loaded here, because CreateIconsBoard indexes it right
            // away.
            icons = Resources.LoadAll<Sprite>("Images/Encyclopedia/InfoIcons");
            CreateIconsBoard(HelpType, startPosition);

            GameObjectHelper.SetObjectComponentText(PageTitle, "HelpScene.WeaponsButton");
            string shotInfoDirectory = Helper.GetShotInfoPath();
            sprites = Resources.LoadAll<Sprite>(shotInfoDirectory);

            // One item is built per CannonShot value, in ascending value order.
            Array values = Enum.GetValues(typeof(CannonShot));
            Vector3 position = this.startPosition + new Vector3(0, 620, 0);

            foreach (CannonShot shot in values) {
                bool isUnlock = PlayerPrefsManager.IsWeaponUnlocked(shot);

                GameObject newItem = Instantiate(HelpItemPrefab, position, Quaternion.identity) as GameObject;
                newItem.name = shot.ToString();
                newItem.transform.SetParent(PanelContainer.transform, false);

                // These slot icons use the same indices as the legend rows: swords, reload, range
                // and star.
                GameObjectHelper.SetObjectChildImage(newItem, icons[4], "InfoContainer/InfoIcon1/Image");
                GameObjectHelper.SetObjectChildImage(newItem, icons[1], "InfoContainer/InfoIcon2/Image");
                GameObjectHelper.SetObjectChildImage(newItem, icons[8], "InfoContainer/InfoIcon3/Image");
                GameObjectHelper.SetObjectChildImage(newItem, icons[0], "InfoContainer/InfoIcon4/Image");

                if (isUnlock) {
                    string shotName = "Tutorial." + shot.ToString();
                    GameObjectHelper.SetObjectChildText(newItem, shotName, "ItemTitle");
                    string shotDescription = shotName + ".Detail";
                    GameObjectHelper.SetObjectChildText(newItem, shotDescription, "ItemDescription");

                    CannonShotStats stats = StatsContainer.CannonShots[shot];
                    // Shows primary and secondary damage together, for example "10 / 5".
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, stats.Damage + " / " + stats.SecondaryDamage, "InfoContainer/InfoIcon1/Text");
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, stats.Reload.ToString(), "InfoContainer/InfoIcon2/Text");
                    // Distance is a fraction shown as a whole percent, so 0.75 becomes "75%".
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, (stats.Distance * 100f).ToString("0") + "%", "InfoContainer/InfoIcon3/Text");

                    // The bonus slot shows an image instead of text for weapons.
                    newItem.transform.Find("InfoContainer/InfoIcon4/Text").gameObject.SetActive(false);
                    Transform iconImage = newItem.transform.Find("InfoContainer/InfoIcon4/ImageBonus");
                    if (iconImage != null) {
                        iconImage.gameObject.SetActive(true);
                        // Bonus icons start at index 10 in the icon sheet and are offset by the
                        // shot's value, so a shot with value 2 uses icons[12].
                        int index = 10 + (int)shot;
                        GameObjectHelper.SetObjectComponentImage(iconImage.gameObject, icons[index]);
                    }

                    GameObjectHelper.SetObjectChildImage(newItem, sprites[(int)shot], "Panel/Image");
                } else {
                    // Locked entries hide every stat behind "???" and swap the picture for a
                    // placeholder text object.
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "ItemTitle");
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "ItemDescription");
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon1/Text");
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon2/Text");
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon3/Text");
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon4/Text");
                    newItem.transform.Find("Panel/Image").gameObject.SetActive(false);
                    newItem.transform.Find("Panel/Text").gameObject.SetActive(true);
                }

                position.y -= 500;
                // The description is recorded for locked and unlocked items alike, so Update lays
                // out every item.
                Transform descriptionTransform = newItem.transform.Find("ItemDescription");
                RectTransform descriptionRect = descriptionTransform.gameObject.GetComponent<RectTransform>();
                this.descriptionRects.Add(descriptionRect);
            }
        } else if (HelpType == HelpTypeEnum.Mice) {
            icons = Resources.LoadAll<Sprite>("Images/Encyclopedia/InfoIcons");
            CreateIconsBoard(HelpType, startPosition);

            GameObjectHelper.SetObjectComponentText(PageTitle, "HelpScene.MiceButton");
            // Mouse pictures come from the folder of the currently chosen uniform, named after its
            // enum value.
            string selectedMouseType = ((MouseUniformEnum)PlayerPrefsManager.MouseUniform).ToString();
            string miceDirectory = Helper.GetMouseUniformInfoPath(selectedMouseType);
            sprites = Resources.LoadAll<Sprite>(miceDirectory);

            Array values = Enum.GetValues(typeof(MouseType));
            Vector3 position = this.startPosition + new Vector3(0, 620, 0);

            foreach (MouseType type in values) {
                // None gets no item, but sprites are still indexed by the raw enum value of each
                // remaining type.
                if (type != MouseType.None) {
                    bool isUnlock = PlayerPrefsManager.IsMouseUnlocked(type);

                    GameObject newItem = Instantiate(HelpItemPrefab, position, Quaternion.identity) as GameObject;
                    newItem.name = type.ToString();
                    newItem.transform.SetParent(PanelContainer.transform, false);

                    // Drummer uses icon 6 for its damage slot; every other type uses icon 7, the
                    // one shown in the legend's Weapon row.
                    int damageIndex = type == MouseType.Drummer ? 6 : 7;
                    GameObjectHelper.SetObjectChildImage(newItem, icons[5], "InfoContainer/InfoIcon1/Image");
                    GameObjectHelper.SetObjectChildImage(newItem, icons[damageIndex], "InfoContainer/InfoIcon2/Image");
                    GameObjectHelper.SetObjectChildImage(newItem, icons[1], "InfoContainer/InfoIcon3/Image");
                    GameObjectHelper.SetObjectChildImage(newItem, icons[0], "InfoContainer/InfoIcon4/Image");

                    if (isUnlock) {
                        string mouseName = Enum.GetName(typeof(MouseType), type);
                        string mouseTitle = "Tutorial." + mouseName;
                        GameObjectHelper.SetObjectChildText(newItem, mouseTitle, "ItemTitle");
                        string mouseDescription = mouseTitle + ".Detail";
                        GameObjectHelper.SetObjectChildText(newItem, mouseDescription, "ItemDescription");
                        AttackerStats stats = StatsContainer.Mice[type];
                        // The bonus label comes from the localization key "MouseBonus." plus the
                        // bonus name, including the None case.
                        string shotDescription = LanguageManager.Instance.GetTextValue("MouseBonus." + stats.Bonus.ToString());
                        // A reload bonus is shown as a reduction with a minus sign and other
                        // bonuses with a plus, so a BonusValue of 0.25 gives "<label> - 25%"; None
                        // shows the label alone.
                        if (stats.Bonus == MouseBonusEnum.Reload) {
                            shotDescription = String.Format("{0} - {1:0}%", shotDescription, (stats.BonusValue * 100f));
                        } else if (stats.Bonus != MouseBonusEnum.None) {
                            shotDescription = String.Format("{0} + {1:0}%", shotDescription, (stats.BonusValue * 100f));
                        }

                        // Health, damage and reload fill slots one to three, and the bonus text
                        // fills slot four.
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, stats.Health.ToString(), "InfoContainer/InfoIcon1/Text");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, stats.Damage.ToString(), "InfoContainer/InfoIcon2/Text");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, stats.Reload.ToString(), "InfoContainer/InfoIcon3/Text");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, shotDescription, "InfoContainer/InfoIcon4/Text");

                        // The picture index is the mouse type's integer value, so the uniform's
                        // sheet must list its sprites in enum value order.
                        GameObjectHelper.SetObjectChildImage(newItem, sprites[(int)type], "Panel/Image");
                    } else {
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "ItemTitle");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "ItemDescription");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon1/Text");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon2/Text");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon3/Text");
                        GameObjectHelper.SetObjectChildTextWithoutLocalization(newItem, "???", "InfoContainer/InfoIcon4/Text");
                        newItem.transform.Find("Panel/Image").gameObject.SetActive(false);
                        newItem.transform.Find("Panel/Text").gameObject.SetActive(true);
                    }

                    position.y -= 500;
                    Transform descriptionTransform = newItem.transform.Find("ItemDescription");
                    RectTransform descriptionRect = descriptionTransform.gameObject.GetComponent<RectTransform>();
                    this.descriptionRects.Add(descriptionRect);
                }
            }
        }
    }

    void Update() {
        // Nothing happens until Start has recorded at least one description, so an empty page
        // never runs the layout pass.
        if (!this.isHightSet && this.descriptionRects.Count > 0) {
            // because of adding or removing item to object
            if (this.descriptionRects[0].sizeDelta.y != 0) {
                this.isHightSet = true;
                // Holds the y where the next block's top goes, moving downward as each block is
                // placed.
                float descriptionStartPoint = this.startPosition.y;
                float boardLength = 0f;

                // set height of board icons
                Transform boardContainer = this.PanelContainer.transform.Find("HelpIconsBoard/InfoContainer");
                // Only the weapons and mice pages have this legend board.
                if (boardContainer != null) {
                    RectTransform boardRect = boardContainer.parent.Find("Board").GetComponent<RectTransform>();
                    Vector3 startIconPosition = new Vector3(0f, 40f, 0f);
                    // Each legend row goes 50 plus its text height below the previous one,
                    // starting at y 40; texts 30 and 60 high place the first two rows at 40 and
                    // -40, and a third would start at -150.
                    for (int i = 0; i < boardContainer.childCount; i++) {
                        Transform icon = boardContainer.GetChild(i);
                        icon.localPosition = startIconPosition;

                        Transform textTransform = icon.Find("Text");
                        RectTransform descriptionRectT = textTransform.gameObject.GetComponent<RectTransform>();
                        startIconPosition -= new Vector3(0f, descriptionRectT.sizeDelta.y + 50, 0f);
                        boardLength += descriptionRectT.sizeDelta.y + 50;
                    }

                    // The board is the stacked row height plus a 140 margin.
                    boardRect.sizeDelta = new Vector2(boardRect.sizeDelta.x, boardLength + 140);
                    // Items begin 50 below the bottom of the legend board.
                    descriptionStartPoint = descriptionStartPoint - boardRect.sizeDelta.y - 50.0f;
                }

                foreach (RectTransform descriptionRect in this.descriptionRects) {
                    Transform descriptionGO = descriptionRect.parent;
                    descriptionGO.transform.localPosition = new Vector3(descriptionGO.localPosition.x, descriptionStartPoint, descriptionGO.localPosition.z);
                    RectTransform boardRect = descriptionGO.gameObject.transform.Find("Board").GetComponent<RectTransform>();

                    // Item board height is the base of 542 plus the description height plus 70; a
                    // description 200 high gives 812.
                    float newBoardLength = this.inicialBoardHeight + descriptionRect.sizeDelta.y + 70f;
                    if (descriptionGO.name == "controls" && descriptionGO.Find("Image") == null) {
                        // Subtracting 542 - 150 leaves a base of 150 for controls items without an
                        // image, so a description 200 high gives 420.
                        newBoardLength -= (inicialBoardHeight - 150);
                    }
                    boardRect.sizeDelta = new Vector2(boardRect.sizeDelta.x, newBoardLength);

                    // boardLength sums the legend and every item board with 40-unit gaps, which
                    // sets the container height below.
                    boardLength += newBoardLength + 40.0f;
                    descriptionStartPoint = descriptionStartPoint - boardRect.sizeDelta.y - 40.0f;
                }

                RectTransform panelContainerRect = PanelContainer.GetComponent<RectTransform>();
                // The extra 200 leaves bottom space so the scroll area covers all the content.
                panelContainerRect.sizeDelta = new Vector2(panelContainerRect.sizeDelta.x, boardLength + 200);
            }
        }
    }

    /// <summary>
    /// Builds the legend board at the given position, named so Update can find it, and fills its
    /// four rows for the given page type; it depends on icons already being loaded.
    /// </summary>
    private void CreateIconsBoard(HelpTypeEnum type, Vector3 position) {
        GameObject newItem = Instantiate(HelpIconsBoardPrefab, position, Quaternion.identity) as GameObject;
        newItem.name = "HelpIconsBoard";
        newItem.transform.SetParent(PanelContainer.transform, false);
        GameObjectHelper.SetObjectChildText(newItem, "Tutorial.Icon.Title", "ItemTitle");

        Transform infoContainer = newItem.transform.Find("InfoContainer").transform;

        // The starting row positions are 70 apart, but Update restacks them by text height. The
        // icon indices match the slots used for items in Start.
        if (type == HelpTypeEnum.Mice) {
            IconDescription(5, new Vector3(0f, 40f, 0f), infoContainer, "Tutorial.IconMouse.Heart", "Heart");
            IconDescription(7, new Vector3(0f, -30f, 0f), infoContainer, "Tutorial.IconMouse.Weapon", "Weapon");
            IconDescription(1, new Vector3(0f, -100f, 0f), infoContainer, "Tutorial.IconMouse.Reload", "Reload");
            IconDescription(0, new Vector3(0f, -170f, 0f), infoContainer, "Tutorial.IconMouse.Star", "Star");
        } else if (type == HelpTypeEnum.Weapons) {
            IconDescription(4, new Vector3(0f, 40f, 0f), infoContainer, "Tutorial.IconWeapon.Swords", "Swords");
            IconDescription(1, new Vector3(0f, -30f, 0f), infoContainer, "Tutorial.IconWeapon.Reload", "Reload");
            IconDescription(8, new Vector3(0f, -100f, 0f), infoContainer, "Tutorial.IconWeapon.Range", "Range");
            IconDescription(0, new Vector3(0f, -170f, 0f), infoContainer, "Tutorial.IconWeapon.Star", "Star");
        }
    }

    /// <summary>
    /// Adds one legend row under parent with icons[index] and a localized text; Update later reads
    /// the height of its "Text" child to space the rows.
    /// </summary>
    private void IconDescription(int index, Vector3 position, Transform parent, string textKey, string name) {
        GameObject newItem = Instantiate(HelpIconsPrefab, position, Quaternion.identity) as GameObject;
        newItem.name = name;
        newItem.transform.SetParent(parent, false);
        GameObjectHelper.SetObjectChildImage(newItem, icons[index], "Image");
        GameObjectHelper.SetObjectChildText(newItem, textKey, "Text");
    }
}
