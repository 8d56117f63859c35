/*
 * Runs the settings screen. Start copies stored preferences into the sliders and name field,
 * builds a row of uniform tiles for each side, and shows the recording and sign-in sections only
 * when they apply. Clicking a tile either opens the store board for a locked uniform or makes it
 * the only selected tile in its panel. SaveAndExit writes the slider values, the name and each
 * panel's selected uniform back to preferences, then returns to the start scene; the Escape key
 * triggers it too. Volume and music changes are pushed live to the music manager when one exists.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class SettingsController : MonoBehaviour
{
    public Slider VolumeSlider;
    public MenuManager Menu;
    public GameObject RecordingContainer;
    public GameObject GameCenterContainer;
    public Text GameCenterText;
    public Slider SoundSlider;
    public Slider MusicSlider;
    public Slider RecordSlider;
    public InputField UserNameText;
    public MenuManager MenuManager;
    public GameObject MicePanel;
    public GameObject CatPanel;
    public GameObject UniformSelectionPrefab;
    public GameObject StoreBoard;
    private MusicManager _musicManager;
    private List<Button> _buttons;
	// Use this for initialization
	void Start () {
        _buttons = new List<Button>();
	    _musicManager = FindObjectOfType<MusicManager>();
	    VolumeSlider.value = PlayerPrefsManager.Volume;
	    // On/off options are sliders holding 0 or 1. SaveAndExit treats exactly 1 as on.
	    SoundSlider.value = PlayerPrefsManager.Sound ? 1 : 0;
	    MusicSlider.value = PlayerPrefsManager.Music ? 1 : 0;
	    UserNameText.text = PlayerPrefsManager.UserName;
        Sprite[] uniformSprites = Resources.LoadAll<Sprite>("Images/Menu/Store/Products");

	    CreateUniforms(typeof (MouseUniformEnum), true, MicePanel, PlayerPrefsManager.MouseUniform, uniformSprites);
        CreateUniforms(typeof(CatUniformEnum), false, CatPanel, PlayerPrefsManager.CatUniform, uniformSprites);

        if (Everyplay.IsSupported())
	    {
            RecordingContainer.SetActive(true);
            RecordSlider.value = PlayerPrefsManager.RecordGame ? 1 : 0;
	    }

        // The sign-in section is shown only while the player is not signed in.
        if (!GameCenter.Instance.GetIsSignedIn)
        {
            GameCenterContainer.SetActive(true);
            GameCenterText.text = LanguageManager.Instance.GetTextValue("Options.AndroidGameCenter") + ":";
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
            MusicSlider.onValueChanged.RemoveAllListeners();
            SoundSlider.onValueChanged.RemoveAllListeners();
            VolumeSlider.onValueChanged.RemoveAllListeners();

        }
        catch
        {
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SaveAndExit();
            MenuManager.LoadScene("StartScene");
        }
    }

    private void CreateUniforms(Type type,bool isMouse, GameObject panel, int selectedUniform,Sprite[] uniformSprites)
    {
        var items = Enum.GetValues(type);
        // Centers the tiles, which sit 139 units apart. For example, a width of 600 with 4 items
        // gives a first x of (600 - 3*139)/2 = 91.5.
        float xPos = (GetPanelWidth(panel) - (items.Length - 1)*139) / 2;
        // The foreach unboxes each enum value as int, which works because these enums use int as
        // their underlying type.
        foreach (int item in items)
        {
            var newUniform = Instantiate(UniformSelectionPrefab, new Vector3(xPos,0), Quaternion.identity) as GameObject;
            newUniform.name = Enum.GetName(type, item);
            newUniform.transform.SetParent(panel.transform,false);

            var script = newUniform.GetComponent<SettingUniform>();
            script.SetUniform(isMouse, item, selectedUniform);

            // SetUniform has already run on the tile, so the sprite index, color and scale read
            // here reflect its state.
            GameObjectHelper.SetObjectComponentImage(newUniform, uniformSprites[script.GetSpriteIndex],script.GetColor);
            newUniform.transform.localScale = script.GetScale;
            AddUniformOnClickListener(newUniform);
            xPos += 139;
        }
    }

    public void SaveAndExit()
    {
        PlayerPrefsManager.Sound = SoundSlider.value == 1;
        PlayerPrefsManager.Music = MusicSlider.value == 1;
        PlayerPrefsManager.Volume = VolumeSlider.value;
        PlayerPrefsManager.UserName = UserNameText.text;
        PlayerPrefsManager.CatUniform = GetSelectedUniform(CatPanel);
        PlayerPrefsManager.MouseUniform = GetSelectedUniform(MicePanel);
        // The recording preference is saved only when its section is active, which Start allows
        // only on supported devices.
        if (RecordingContainer.activeInHierarchy)
        {
            PlayerPrefsManager.RecordGame = RecordSlider.value == 1;
        }
        if (_musicManager != null)
        {
            _musicManager.SetVolume(VolumeSlider.value);
        }   
        Menu.LoadScene("StartScene");
    }

    private void AddUniformOnClickListener(GameObject button)
    {
        var component = button.GetComponent<Button>();
        _buttons.Add(component);
        component.onClick.AddListener(() =>
            {
                var settingUniform = button.GetComponent<SettingUniform>();
                // A locked tile shows the store board with the product title, moved to the
                // vertical position of the tile's panel. Selection is left unchanged.
                if (!settingUniform.IsAvailable)
                {
                    var parentObject = button.transform.parent.GetComponent<RectTransform>();
                    GameObjectHelper.SetObjectChildTextWithoutLocalization(StoreBoard, settingUniform.Title, "Title");
                    StoreBoard.SetActive(true);
                    RectTransform rectTransform = StoreBoard.GetComponent<RectTransform>();
                    rectTransform.position = new Vector3(StoreBoard.transform.position.x, parentObject.position.y, StoreBoard.transform.position.z);
                    return;
                }
                StoreBoard.SetActive(false);
                // Every tile in the same panel is restyled, so exactly the clicked tile shows as
                // selected, at full size and with its selected color.
                foreach (Transform child in button.transform.parent.transform)
                {
                    var obj = child.gameObject.GetComponent<SettingUniform>();
                    if (obj != settingUniform)
                    {
                        obj.IsSelected = false;
                    }
                    else
                    {
                        obj.IsSelected = true;
                    }
                    child.transform.localScale = obj.GetScale;
                    child.transform.GetComponent<Image>().color = obj.GetColor;
                }
        });
    }

    private float GetPanelWidth(GameObject obj)
    {
        var rT = obj.GetComponent<RectTransform>();
        return rT.rect.width;
    }

    private int GetSelectedUniform(GameObject panel)
    {
        foreach (Transform child in panel.transform)
        {
            var obj = child.gameObject.GetComponent<SettingUniform>();
            if (obj.IsSelected)
            {
                return obj.UniformType;
            }
        }
        // Returns 0 when no tile in the panel is selected; SettingUniform treats type 0 as always
        // available.
        return 0;
    }

    public void MusicChanged()
    {
        if (_musicManager != null)
        {
            _musicManager.MusicChanged(MusicSlider.value == 1);
        }
    }

    public void VolumeChanged()
    {
        if (_musicManager != null)
        {
            _musicManager.SetVolume(VolumeSlider.value);
        }
    }

    public void SignInGameCenter()
    {
        GameCenter.Instance.SignIn();
        // Hides the sign-in prompt only if the service reports signed-in immediately after the
        // call.
        if (GameCenter.Instance.GetIsSignedIn)
        {
         GameCenterContainer.SetActive(false);   
        }
    }
}
