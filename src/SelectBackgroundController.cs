/*
 * At start, builds one button per selectable fight scene (Garden, Kitchen, Attick), stacking them
 * downward from the configured start position. Locked scenes get a grey tint and a click that only
 * shows the locked border. Open scenes set up a survival game for that scene and load the loading
 * scene. OnDestroy detaches every click listener the buttons received.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Store;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SelectBackgroundController : MonoBehaviour
{
    public GameObject ChooseSceneButtonPrefab;
    public MenuManager MenuManager;
    public GameObject ButtonContainer;
    public GameObject LockedBorder;
    public int ButtonStartPositionX;
    public int ButtonStartPositionY;

    private List<Button> _buttons;
    private void Start ()
    {
        _buttons = new List<Button>();
        Sprite[] buttonImages = Resources.LoadAll<Sprite>("Images/Menu/ChooseScene/SceneButtons");

        FightSceneEnum[] lockEnums = new[] {FightSceneEnum.Garden, FightSceneEnum.Kitchen, FightSceneEnum.Attick};
        for (int i = 0; i < lockEnums.Length; i++)
        {
            GameObject newButton = Instantiate(ChooseSceneButtonPrefab, new Vector3(ButtonStartPositionX, ButtonStartPositionY), Quaternion.identity) as GameObject;
            newButton.transform.SetParent(ButtonContainer.transform, false);
            newButton.transform.localScale = new Vector3(1, 1, 1);
            // The scene's enum value is encoded in the object name and parsed back in the click
            // handler. For example, a scene whose value is 2 gets the name button_2.
            newButton.name= "button_"+((int)lockEnums[i]);

            Color32? colorImage = null;

            var button = newButton.GetComponent<Button>();
            _buttons.Add(button);
            if (!PlayerPrefsManager.IsFightSceneOpen(lockEnums[i]))
            {  
                colorImage = new Color32(160, 160, 160, 255);
                button.onClick.AddListener(()=> LockedBorder.SetActive(true));
            }
            else
            {
                button.onClick.AddListener(() =>
                    {
                        GameManager.IsSurvival = true;
                        // newButton is declared inside the loop, so each handler captures its own
                        // button and parses its own name.
                        var number = int.Parse((newButton.name).Replace("button_", String.Empty));
                        GameManager.FightScene = number;
                        GameManager.LevelNumber = -1;
                        MenuManager.LoadScene("LoadingScene");
                    });
            }
            // Sprites are indexed by enum value plus one, so these buttons never use index 0 of
            // the loaded set.
            GameObjectHelper.SetObjectComponentImage(newButton, buttonImages[(int)lockEnums[i] + 1], colorImage);
            GameObjectHelper.SetObjectChildText(newButton, "SelectBackgroundScene."+Enum.GetName(typeof(FightSceneEnum), lockEnums[i]), "ButtonTitle");
            // Each following button is placed 330 units lower. This decrements the public field
            // itself, so the configured start value is lost after Start.
            ButtonStartPositionY -= 330;
        }
    }

    void OnDestroy()
    {
        try
        {
            if (_buttons != null)
            {
                foreach (var button in _buttons)
                {
                    button.onClick.RemoveAllListeners();
                }
                _buttons.Clear();

            }
        }
        catch
        {
        }
    }
}
