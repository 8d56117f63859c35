/*
 * Builds the comic page for milestone levels. Start picks a comic image for the current level and
 * lays localized text boxes from comicsTextPrefab over it at fixed positions. ComicsClick then
 * leaves the scene, going to the start menu after the last level and to the loading scene
 * otherwise. AnyComicsForThisLevel lets other code ask whether a level has a comic to show.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class ComicsController : MonoBehaviour
{
    public GameObject comicsImage;
    public GameObject comicsTextPrefab;
    public MenuManager MenuManager;
    public Button SceneButton;

    private Sprite comicsSprite;

    /// <summary>
    /// Levels that open a comic; lastComicsLevel is read from GameManager.NumberOfLevels when the
    /// class is first initialized.
    /// </summary>
    private static int gardenComicsLevel = 1;
    private static int kitchenComicsLevel = 16;
    private static int attickComicsLevel = 31;
    private static int lastComicsLevel = GameManager.NumberOfLevels;

    void Start()
    {
        GameObject parentCanvas = GameObject.Find("Canvas");
        string imageName = string.Empty;

        if (GameManager.LevelNumber == gardenComicsLevel)
        {
            imageName = "comics_1";
            string keyName = "ComicsScene.Image1.Text";

            // Positions are local to comicsImage, and each key gets the box number appended, so
            // this box reads "ComicsScene.Image1.Text1".
            InicializeText(new Vector3(5f, -37f, 0f), parentCanvas, "text1", keyName + "1");
            InicializeText(new Vector3(5f, -440f, 0f), parentCanvas, "text2", keyName + "2");
            // A given width and height replace the prefab's size for this box.
            InicializeText(new Vector3(-270f, -838f, 0f), parentCanvas, "text3", keyName + "3", 249, 87);
            InicializeText(new Vector3(-275f, -1252f, 0f), parentCanvas, "text4", keyName + "4", 240, 53);
            InicializeText(new Vector3(163f, -833f, 0f), parentCanvas, "text5", keyName + "5", 522, 87);
        }
        else if (GameManager.LevelNumber == kitchenComicsLevel)
        {
            imageName = "comics_2";
            string keyName = "ComicsScene.Image2.Text";

            InicializeText(new Vector3(5f, -35f, 0f), parentCanvas, "text1", keyName + "1");
            // Only the width is given here, so the height stays as the prefab's.
            InicializeText(new Vector3(125f, -483f, 0f), parentCanvas, "text2", keyName + "2",224);
            InicializeText(new Vector3(5f, -843f, 0f), parentCanvas, "text3", keyName + "3",857);
        }
        else if (GameManager.LevelNumber == attickComicsLevel)
        {
            imageName = "comics_3";
            string keyName = "ComicsScene.Image3.Text";

            InicializeText(new Vector3(10f, -30f, 0f), parentCanvas, "text1", keyName + "1");
            InicializeText(new Vector3(-259f, -740f, 0f), parentCanvas, "text2", keyName + "2", 283, 107);
            InicializeText(new Vector3(291f, -806f, 0f), parentCanvas, "text3", keyName + "3", 189, 225);
            InicializeText(new Vector3(5f, -1053f, 0f), parentCanvas, "text4", keyName + "4");
        }
        else if (GameManager.LevelNumber == lastComicsLevel)
        {
            imageName = "comics_4";
            string keyName = "ComicsScene.Image4.Text";

            InicializeText(new Vector3(10f, -35f, 0f), parentCanvas, "text1", keyName + "1");
            InicializeText(new Vector3(10f, -461f, 0f), parentCanvas, "text2", keyName + "2", 857, 53);

            // The returned object lets this closing caption be restyled larger and bold.
            GameObject textObject = InicializeText(new Vector3(-243f, -1405f, 0f), parentCanvas, "text3", keyName +"3", 350, 231);
            var text = textObject.GetComponent<Text>();
            if (text != null)
            {
                text.fontSize = 50;
                text.fontStyle = FontStyle.Bold;
            }
        }
        // If the sprite does not load, comicsImage keeps its current image.
        comicsSprite = Resources.Load<Sprite>("Images/Comics/" + imageName);
        if (comicsSprite != null)
        {
            GameObjectHelper.SetObjectComponentImage(comicsImage, comicsSprite);
        }
    }

    void OnDestroy()
    {
        // Any exception while removing listeners is ignored so that teardown carries on.
        try
        {
            if (SceneButton != null)
            {
                SceneButton.onClick.RemoveAllListeners();
            }
        }
        catch
        { }
    }

    private GameObject InicializeText(Vector3 position, GameObject parent, string name, string textKey, int width = 0, int height = 0)
    {
        GameObject comicsText = Instantiate(comicsTextPrefab, position, Quaternion.identity) as GameObject;
        // Passing false keeps the given position relative to comicsImage rather than to world
        // space, which is why the offsets above are local.
        comicsText.transform.SetParent(comicsImage.transform, false);
        comicsText.name = name;
        GameObjectHelper.SetObjectComponentText(comicsText, textKey);

        // Zero keeps the prefab's size on that axis, so width 249 with height 0 makes the box 249
        // wide at the prefab's height.
        if (width != 0 || height != 0)
        {
            RectTransform textRect = comicsText.GetComponent<RectTransform>();
            Vector2 newSize = new Vector2((width == 0 ? textRect.rect.width : width) , (height == 0 ? textRect.rect.height : height));
            textRect.sizeDelta = newSize;
        }

        return comicsText;
    }

    public void ComicsClick()
    {
        // The last level's comic returns to StartScene, and every other comic goes on to
        // LoadingScene.
        if (GameManager.NumberOfLevels == GameManager.LevelNumber)
        {
            MenuManager.LoadScene("StartScene");
        }
        else
        {
            MenuManager.LoadScene("LoadingScene");
        }
    }

    public static bool AnyComicsForThisLevel(int level)
    {
        if(level == gardenComicsLevel || level == kitchenComicsLevel
            || level == attickComicsLevel || level == lastComicsLevel)
        {
            // Comics count only when PlayerPrefsManager.Tutorial is on, so turning it off skips
            // all of them.
            if(PlayerPrefsManager.Tutorial)
            {
                return true;
            }
        }
        return false;
    }
}
