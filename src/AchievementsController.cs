/*
 * Builds the achievements menu at startup by creating one button per AchievementsEnum value and
 * stacking them downward in a panel. Each button gets title and detail texts built from the enum
 * name, plus its icon, tinted grey when the achievement is not yet fulfilled. The panel is then
 * resized to fit all the buttons.
 */
using System;
using UnityEngine;
using Assets.Scripts;

public class AchievementsController : MonoBehaviour
{
    public GameObject AchievementButtonPrefab;
    public GameObject PanelContainer;
    public MenuManager MenuManager;
 
    private Sprite[] icons;

    // Use this for initialization
    void Start()
    {
        // Icons must load before SetAchievementInfo runs, which indexes this array by the enum's
        // integer value, so icon order must match the enum values.
        icons = Resources.LoadAll<Sprite>("Images/Menu/Achievements/icons");

        int xPos = -18;
        int yPos = 0;
        int len = 0;

        Array achievementIds = Enum.GetValues(typeof (AchievementsEnum));

        foreach (AchievementsEnum item in achievementIds)
        {
            GameObject achievementButtonObj =
                (GameObject) Instantiate(AchievementButtonPrefab, new Vector3(xPos, yPos, 0), Quaternion.identity);

            achievementButtonObj.transform.SetParent(PanelContainer.transform, false);
            achievementButtonObj.transform.localScale = new Vector3(1f, 1f, 1f);

            achievementButtonObj.name = Enum.GetName(typeof (AchievementsEnum), item);

            SetAchievementInfo(item, achievementButtonObj);

            len++;

            // Each button sits 340 units below the previous one, so the third button lands at y =
            // -680.
            yPos -= 340;
        }

        RectTransform rt = PanelContainer.transform as RectTransform;

        if (rt != null)
        {
            // The height is the button count times 340, so 5 achievements give 1700. The width
            // stays the same.
            rt.sizeDelta = new Vector2(rt.rect.width, len*340);
        }
    }

    private void SetAchievementInfo(AchievementsEnum achievementId, GameObject button)
    {
        string title = "Achievement." + Enum.GetName(typeof (AchievementsEnum), achievementId);
        button.SetObjectChildText(title, "TitleText");

        string description = "Achievement." + Enum.GetName(typeof (AchievementsEnum), achievementId) + ".Detail";
        button.SetObjectChildText(description, "DescriptionText");

        Color32? imageColor = null;

        // Unfulfilled achievements get a grey tint. Fulfilled ones pass null.
        if (!PlayerPrefsManager.IsAchievementFullFilled(achievementId))
        {
            imageColor = new Color32(105, 105, 105, 255);
        }

        button.SetObjectChildImage(icons[(int) achievementId], "ItemImage", imageColor);
    }
}
