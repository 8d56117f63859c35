// The host's scene table. Each scene builds only the objects its scripts look up or are given in
// the inspector, wired as the scene would wire them (buttons and sliders to the scripts' public
// methods); prefabs are built as assets.
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// Every LoadScene and LoadLevel call looks up these names, including the scene names
        /// passed by button listeners, so Register must run before the first load.
        /// </summary>
        internal static void Register()
        {
            Engine.Scenes["StartScene"] = StartScene;
            Engine.Scenes["SignInScene"] = SignInScene;
            Engine.Scenes["SettingsScene"] = SettingsScene;
            Engine.Scenes["AchievementsScene"] = AchievementsScene;
            Engine.Scenes["HelpScene"] = HelpScene;
            Engine.Scenes["StoreScene"] = StoreScene;
            Engine.Scenes["ScoreScene"] = ScoreScene;
            Engine.Scenes["SelectBackgroundScene"] = SelectBackgroundScene;
            Engine.Scenes["ComicsScene"] = ComicsScene;
            // LoadingScene builds no objects and loads Level01 straight away. LevelMenuScene
            // builds nothing at all.
            Engine.Scenes["LoadingScene"] = () => Application.LoadLevel("Level01");
            Engine.Scenes["LevelMenuScene"] = () => { };
            Engine.Scenes["Level01"] = Level01;
        }

        private static void StartScene()
        {
            Obj("StartGameInicialization").AddComponent<StartGameInicialization>();
            GameObject music = Obj("MusicManager");
            music.AddComponent<MusicManager>();
            // The AudioSource is looked up right after MusicManager is added, so this code needs
            // one to be present at that point.
            music.GetComponent<AudioSource>().clip = new AudioClip { name = "music" };
            Menu();
            // The start mouse begins at (9, 10) and is limited to x values from 2 to 16.
            StartMouseScirpt mouse = Obj("StartMouse", null, 9, 10).AddComponent<StartMouseScirpt>();
            mouse.MinPositionX = 2;
            mouse.MaxPositionX = 16;
        }

        private static void SignInScene()
        {
            GameObject canvas = UI("Canvas");
            SignInSceneController controller = Obj("SignInSceneController").AddComponent<SignInSceneController>();
            controller.GameCenterQuestion = Label("Question", canvas);
            controller.MenuManagerScript = Menu();
            Press("YesButton", canvas, controller, "ClickYes");
            Press("NoButton", canvas, controller, "ClickNo");
        }

        private static void SettingsScene()
        {
            GameObject canvas = UI("Canvas");
            SettingsController settings = Obj("SettingsController").AddComponent<SettingsController>();
            // Menu and MenuManager are set to the same single instance.
            settings.Menu = settings.MenuManager = Menu();
            settings.VolumeSlider = Slide("Volume", canvas, settings, "VolumeChanged");
            // Sound and Record are given no listener, because Slide skips a null target.
            settings.SoundSlider = Slide("Sound", canvas, null, null);
            settings.MusicSlider = Slide("Music", canvas, settings, "MusicChanged");
            // The recording and sign-in containers start hidden.
            settings.RecordingContainer = UI("RecordingContainer", canvas, active: false);
            settings.RecordSlider = Slide("Record", settings.RecordingContainer, null, null);
            settings.GameCenterContainer = UI("GameCenterContainer", canvas, active: false);
            settings.GameCenterText = Label("Text", settings.GameCenterContainer);
            Press("SignInButton", settings.GameCenterContainer, settings, "SignInGameCenter");
            settings.UserNameText = UI("UserName", canvas).AddComponent<InputField>();
            settings.MicePanel = UI("MicePanel", canvas, 700, 200);
            settings.CatPanel = UI("CatPanel", canvas, 700, 200);
            settings.StoreBoard = UI("StoreBoard", canvas, active: false);
            Label("Title", settings.StoreBoard);
            Press("StoreButton", settings.StoreBoard, settings.MenuManager, "LoadScene", "StoreScene");
            Press("SaveButton", canvas, settings, "SaveAndExit");
            // The uniform prefab is a 120x120 button carrying a SettingUniform.
            GameObject uniform = Asset(UI("Uniform", null, 120, 120));
            uniform.AddComponent<Image>();
            uniform.AddComponent<Button>();
            uniform.AddComponent<SettingUniform>();
            settings.UniformSelectionPrefab = uniform;
        }

        private static void AchievementsScene()
        {
            GameObject canvas = UI("Canvas");
            AchievementsController achievements = Obj("AchievementsController").AddComponent<AchievementsController>();
            achievements.MenuManager = Menu();
            // The panel is 800 wide and 0 tall.
            achievements.PanelContainer = UI("Panel", canvas, 800);
            GameObject row = Asset(UI("Achievement", null, 800, 300));
            Label("TitleText", row);
            Label("DescriptionText", row);
            Picture("ItemImage", row);
            achievements.AchievementButtonPrefab = row;
        }

        private static void HelpScene()
        {
            GameObject canvas = UI("Canvas");
            HelpController help = Obj("HelpController").AddComponent<HelpController>();
            help.PageTitle = Label("Title", canvas).gameObject;
            help.PanelContainer = UI("Panel", canvas, 800);

            // Each help item has a title, a description, a 700x542 board, a panel holding an image
            // and a hidden "?" label, and four info icons.
            GameObject item = Asset(UI("HelpItem"));
            Label("ItemTitle", item);
            Label("ItemDescription", item);
            UI("Board", item, 700, 542);
            GameObject panel = UI("Panel", item);
            Picture("Image", panel);
            Label("Text", panel, "?", false);
            GameObject info = UI("InfoContainer", item);
            // Only the fourth icon gets an ImageBonus, and it starts hidden, as in the fight
            // tutorial.
            for (int i = 1; i <= 4; i++)
            {
                GameObject icon = UI("InfoIcon" + i, info);
                Picture("Image", icon);
                Label("Text", icon);
                if (i == 4)
                {
                    Picture("ImageBonus", icon, false);
                }
            }
            help.HelpItemPrefab = item;

            GameObject big = Asset(UI("HelpItemBigImage"));
            Label("ItemTitle", big);
            Label("ItemDescription", big);
            Picture("Image", big);
            UI("Board", big, 700, 542);
            help.HelpItemBigImagePrefab = big;

            GameObject icons = Asset(UI("HelpIcons"));
            Picture("Image", icons);
            Label("Text", icons);
            help.HelpIconsPrefab = icons;

            GameObject legend = Asset(UI("HelpIconsBoard"));
            Label("ItemTitle", legend);
            UI("InfoContainer", legend);
            UI("Board", legend, 700, 400);
            help.HelpIconsBoardPrefab = legend;
        }

        private static void StoreScene()
        {
            GameObject canvas = UI("Canvas");
            StoreController store = Obj("StoreController").AddComponent<StoreController>();
            store.MenuManager = Menu();
            store.PanelContainer = UI("Panel", canvas, 800);
            // Both notices start hidden and close themselves through their own close buttons.
            store.ErrorBoard = Notice("ErrorBoard", canvas, "The purchase did not go through.");
            store.SuccessBoard = Notice("SuccessBoard", canvas, "Thank you for your purchase.");
            GameObject product = Asset(UI("Product", null, 800, 300));
            product.AddComponent<Button>();
            Label("TitleText", product);
            Label("DescriptionText", product);
            Label("PriceText", product);
            Picture("ItemImage", product);
            // Each product row carries its own PurchasedPanel, which starts hidden.
            UI("PurchasedPanel", product, active: false);
            store.StoreButtonPrefab = product;
        }

        private static void ScoreScene()
        {
            GameObject canvas = UI("Canvas");
            ScoreScript score = Obj("ScoreScript").AddComponent<ScoreScript>();
            score.menuManager = Menu();
            score.loadingObject = UI("Loading", canvas);
            score.globalScoreContainer = UI("GlobalScore", canvas);
            score.localScoreContainer = UI("LocalScore", canvas);
            // The global table's labels go under a Panel inside GlobalScore, while the local
            // table's labels go directly into LocalScore. Both get txtPlaces, txtNames and
            // txtPoints.
            foreach (GameObject table in new[] { UI("Panel", score.globalScoreContainer, 800), score.localScoreContainer })
            {
                Label("txtPlaces", table);
                Label("txtNames", table);
                Label("txtPoints", table);
            }
            GameObject buttons = UI("MenuButtons", canvas);
            // Each tab button gets a child Text with its caption, Online or Local.
            Label("Text", Press("GlobalButton", buttons, score, "GlobalClick").gameObject, "Online");
            Label("Text", Press("LocalButton", buttons, score, "LocalClick").gameObject, "Local");
        }

        private static void SelectBackgroundScene()
        {
            GameObject canvas = UI("Canvas");
            SelectBackgroundController select = Obj("SelectBackgroundController").AddComponent<SelectBackgroundController>();
            select.MenuManager = Menu();
            select.ButtonContainer = UI("ButtonContainer", canvas);
            select.LockedBorder = Notice("LockedBorder", canvas, "This scene opens when you reach it in the levels.");
            select.ButtonStartPositionY = 330;
            GameObject button = Asset(UI("SceneButton", null, 600, 300));
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            Label("ButtonTitle", button);
            select.ChooseSceneButtonPrefab = button;
        }

        private static void ComicsScene()
        {
            GameObject canvas = UI("Canvas");
            ComicsController comics = Obj("ComicsController").AddComponent<ComicsController>();
            comics.MenuManager = Menu();
            comics.comicsImage = Picture("ComicsImage", canvas).gameObject;
            GameObject text = Asset(UI("ComicsText", null, 800, 100));
            text.AddComponent<Text>();
            comics.comicsTextPrefab = text;
            // The comics controller keeps the SceneButton whose click calls ComicsClick.
            comics.SceneButton = Press("SceneButton", canvas, comics, "ComicsClick");
        }

        private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
        {
            return Place(new GameObject(name), parent, x, y, active);
        }

        private static GameObject UI(string name, GameObject parent = null, float width = 0, float height = 0, bool active = true)
        {
            // Every UI object gets a RectTransform sized width by height. With the default zeros,
            // its size is 0x0.
            var go = new GameObject(name, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
            return Place(go, parent, 0, 0, active);
        }

        private static GameObject Place(GameObject go, GameObject parent, float x, float y, bool active)
        {
            // With worldPositionStays false, the parent's transform is not offset. An object
            // without a parent stays at the root.
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            // The position is set after parenting, so x and y are local to the parent. For
            // example, GunStand at (0, -0.8) sits 0.8 below its mouse wherever the mouse is.
            go.transform.localPosition = new Vector3(x, y, 0);
            // The active state is applied last, so an object built inactive is placed and parented
            // before it is hidden.
            go.SetActive(active);
            return go;
        }

        private static GameObject Asset(GameObject go)
        {
            // Asset returns the object it was given, so builders can keep adding components and
            // children to the asset afterwards.
            Engine.MakeAsset(go);
            return go;
        }

        private static MenuManager Menu()
        {
            // Each call creates a new root MenuManager, so every scene builder calls it only once.
            return Obj("MenuManager").AddComponent<MenuManager>();
        }

        private static Text Label(string name, GameObject parent, string text = "", bool active = true)
        {
            // Labels are 600 wide and 0 tall, and their text is empty unless one is given.
            Text label = UI(name, parent, 600, 0, active).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Image Picture(string name, GameObject parent, bool active = true)
        {
            return UI(name, parent, 300, 300, active).AddComponent<Image>();
        }

        private static Button Press(string name, GameObject parent, Object target, string method, params object[] arguments)
        {
            // A button is 200x80, with an Image added before the Button. Its persistent listener
            // calls the target's method with the given arguments; for example, ButtonNext calls
            // LoadScene("LevelMenuScene") on the menu.
            GameObject go = UI(name, parent, 200, 80);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.onClick.AddPersistentListener(target, method, arguments);
            return button;
        }

        private static Slider Slide(string name, GameObject parent, Object target, string method)
        {
            Slider slider = UI(name, parent, 400, 40).AddComponent<Slider>();
            // A null target leaves the slider without any listener.
            if (target != null)
            {
                slider.onValueChanged.AddPersistentListener(target, method);
            }
            return slider;
        }

        /// <summary>A board with a fixed message and a close button, hidden at first.</summary>
        private static GameObject Notice(string name, GameObject parent, string message)
        {
            // A notice is 700x300 and starts hidden. Its close button calls SetActive(false) on
            // the board itself.
            GameObject board = UI(name, parent, 700, 300, false);
            Label("Text", board, message);
            Press("CloseButton", board, board, "SetActive", false);
            return board;
        }
    }
}
