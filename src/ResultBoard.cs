/*
 * Shows the end-of-level result board and the boards layered with it in InfoBox: a rate-us prompt,
 * an offer for a showcased product, and store success or error boards. ShowBoards prepares the win
 * or loss view and puts the rate-us prompt first when it applies, keeping the result and buy
 * boards hidden until SetEndDialogsActive brings them back. After a win, ShowStars pops in the
 * earned stars one by one. Then, or after a survival loss, a coroutine stops EveryPlayRecording
 * and shows its board. Update handles finished purchases and store errors and shrinks the popped
 * stars back to normal size.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SmartLocalization;
using Assets.Scripts;
using Assets.Scripts.PowerUpEnums;
using Assets.Scripts.Store;
using Assets.Scripts.Achievements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResultBoard : StoreBase
{
    public GameObject BuyBoardPrefab;
    public GameObject RateUsBoardPrefab;
    public GameObject StoreSuccessBoardPrefab;
    public GameObject StoreErrorBoardPrefab;

    public GameObject[] Stars;
    public GameObject InfoBox;
    public Text TitleText;

    /// <summary>
    /// The product offered on the buy board; None means no buy board and no store event handling.
    /// </summary>
    public ProductShowcaseEnum ProductShowCase { get; set; } 

    public EveryplayRecording EveryPlayRecording;

    /// <summary>
    /// The number of earned stars, read by ShowStars; any value above 3 still lights only three.
    /// </summary>
    public int CountOfStars { get; set; }

    private bool _runStarsAnimation = false;
    /// <summary>
    /// Stars pop in at scale 2 and shrink by 3 units per second, so they reach scale 1 in about a
    /// third of a second.
    /// </summary>
    private Color _starYellow = new Color(1f, 0.8f, 0f);
    private float _starAnimationSpeed = 3f;

    void Start()
    {
        if (ProductShowCase != ProductShowcaseEnum.None)
        {
            InicializeStoreEvents();
        }
    }

    void OnDestroy()
    {
        DestroyEvents();
    }

    void Update()
    {
        // Purchases are handled only once the store's product list has loaded, and until then they
        // wait in productBought.
        if (MiceInvasionStore.Instance.GetProducts != null && MiceInvasionStore.Instance.GetProducts.Count > 0 && productBought.Count > 0)
        {
            // Walks backwards so that removing the current entry does not shift entries still to
            // be visited.
            for (int i = productBought.Count - 1; i >= 0; i--)
            {
                // A durable product is bought once, so its offer board is removed.
                if((productBought[i].StoreProductType == ProductTypeEnum.Durable))
                {
                    Transform t = InfoBox.transform.Find("BuyBoard");
                    if (t != null)
                    {
                        t.gameObject.SetActive(false);
                        GameObject.Destroy(t.gameObject);
                    }
                }
                ProductBought(productBought[i]);
                productBought.Remove(productBought[i]);
            }
            // Runs once per batch after all pending purchases, and replaces any error board with
            // the success board.
            AchievementsRules.Instance.ItemBought();
            ActivationOfDeactivationBoard(StoreErrorBoardEnum.ErrorBoard.ToString(), false);
            CreateStoreBoard(StoreSuccessBoardPrefab, StoreErrorBoardEnum.SuccessBoard.ToString());
        }
        // The flag is cleared first, so one error shows the error board once and replaces any
        // success board.
        if (errorOccured)
        {
            errorOccured = false;
            ActivationOfDeactivationBoard(StoreErrorBoardEnum.SuccessBoard.ToString(), false);
            CreateStoreBoard(StoreErrorBoardPrefab, StoreErrorBoardEnum.ErrorBoard.ToString());
        }

        if (_runStarsAnimation && Stars != null)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // Only stars still larger than normal shrink, and the size is clamped so it never
                // drops below 1.
                if (Stars[i].transform.localScale.x > 1)
                {
                    float size = Stars[i].transform.localScale.x - _starAnimationSpeed * Time.deltaTime;
                    if (size < 1f)
                    {
                        size = 1f;
                    }
                    Stars[i].transform.localScale = new Vector3(size, size, size);
                }
            }
        }
    }

    /// <summary>
    /// Returns whether the rate-us prompt was shown; while it is up, the result and buy boards stay
    /// inactive.
    /// </summary>
    public bool ShowBoards(bool isVictory)
    {
        bool showRateUs = ShowRateUsBoard(isVictory);

        GetReadyResultDialog(isVictory);
        gameObject.SetActive(!showRateUs);

        GameObject buyBoard = ShowBuyBoard();
        if (buyBoard != null)
        { 
          buyBoard.SetActive(!showRateUs);
        }

       return showRateUs;
    }

    private void GetReadyResultDialog(bool isVictory)
    {
        PlayerPrefsManager.AddFinishedGame();
        // This is the bottom offset for Board; a new survival record sets it to 50 while
        // RecordText is shown.
        int size = 119;

        GameObject winFace = gameObject.transform.FindChild("WinFace").gameObject;
        GameObject loseFace = gameObject.transform.FindChild("LoseFace").gameObject;
        GameObject buttonNext = gameObject.transform.FindChild("ButtonNext").gameObject;
        GameObject buttonRetryWin = gameObject.transform.FindChild("ButtonRetryWin").gameObject;
        GameObject buttonHome = gameObject.transform.FindChild("ButtonHome").gameObject;
        GameObject buttonRetryLose = gameObject.transform.FindChild("ButtonRetryLose").gameObject;

        if (isVictory)
        {
            // The localized label is followed by the level number.
            TitleText.text = LanguageManager.Instance.GetTextValue("LevelScene.NextLevel") + GameManager.LevelNumber;

            winFace.SetActive(true);
            loseFace.SetActive(false);

            // Stars are switched on but keep their prefab look until ShowStars lights them.
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].SetActive(true);
            }

            buttonNext.gameObject.SetActive(true);
            buttonRetryWin.gameObject.SetActive(true);
            buttonHome.SetActive(false);
            buttonRetryLose.SetActive(false);
        }
        else
        {
            GameObjectHelper.SetObjectChildText(gameObject, "LevelScene.GameOver", "ResultText");

            loseFace.SetActive(true);
            winFace.SetActive(false);
            buttonHome.SetActive(true);
            buttonRetryLose.SetActive(true);

            buttonNext.gameObject.SetActive(false);
            buttonRetryWin.gameObject.SetActive(false);
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].SetActive(false);
            }

            // A survival loss submits the score online and to the local top-ten list before it
            // checks the personal best.
            if (GameManager.IsSurvival)
            {
                SendScoreToServer();
                SaveLocalScore();

                int bestScore = PlayerPrefsManager.SurvivalBestScore;
                // Only a strictly higher score replaces the best and shows RecordText.
                if (bestScore < GameManager.Score)
                {
                    PlayerPrefsManager.SurvivalBestScore = GameManager.Score;
                    GameObject newRecord = gameObject.transform.FindChild("RecordText").gameObject;
                    GameObjectHelper.SetObjectComponentText(newRecord, "LevelScene.NewBestScore", GameManager.Score.ToString());
                    newRecord.SetActive(true);
                    size = 50;
                }
            }

            // A survival loss shows no stars, so the replay board comes after 0.5 s plus the 2 s
            // wait in ShowReplayBoard.
            if (GameManager.IsSurvival)
            {
                StartCoroutine(ShowReplayBoard(0.5f));
            }
        }

        GameObject board = gameObject.transform.FindChild("Board").gameObject;
        if (board != null)
        {
            RectTransform recTransform = board.GetComponent<RectTransform>();
            recTransform.offsetMin = new Vector2(recTransform.offsetMin.x, size);
        }
    }

    public void ShowStars()
    {
        float delayTime = 0;
        // Each earned star starts half a second after the previous one, and delayTime ends as the
        // last star's delay. With CountOfStars at 2, stars light at 0 s and 0.5 s and the replay
        // board appears at 2.5 s; with 0 stars it appears at 2 s.
        if (CountOfStars >= 1)
        {
            StartCoroutine(AddStarToList(0, 0f));
            delayTime = 0f;
        }

        if (CountOfStars >= 2)
        {
            StartCoroutine(AddStarToList(1, 0.5f));
            delayTime = 0.5f;
        }

        if (CountOfStars >= 3)
        {
            StartCoroutine(AddStarToList(2, 1f));
            delayTime = 1f;
        }
        StartCoroutine(ShowReplayBoard(delayTime));
    }

    private IEnumerator ShowReplayBoard(float delayTime)
    {
        // Waits two seconds beyond the given delay before stopping the recording.
        yield return new WaitForSeconds(delayTime + 2);
        EveryPlayRecording.StopRecording();
        EveryPlayRecording.ShowBoard();
    }

    private IEnumerator AddStarToList(int starIndex, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Scale 2 starts the pop that Update shrinks back to 1.
        Stars[starIndex].transform.localScale = new Vector3(2f, 2f, 2f);
        Stars[starIndex].GetComponent<Image>().color = _starYellow;
        _runStarsAnimation = true;
    }

    private void SendScoreToServer()
    {
        try
        {
            string userId = PlayerPrefsManager.UserUniqueId;
            string userName = PlayerPrefsManager.UserName;

            // The query carries the game id, the escaped user id and name (a null name is sent as
            // empty), the score, and a new Guid, so no two request URLs are the same.
            string webRequestString =
                string.Format("{0}/Services/RenvoNixService.svc/AddScore?GameGuid={1}&UserId={2}&UserName={3}&Score={4}&rnd={5}",
                    ScoreScript.serviceAddress,
                    ScoreScript.gameGuid,
                    Uri.EscapeDataString(userId),
                    Uri.EscapeDataString(userName ?? string.Empty),
                    GameManager.Score,
                    Guid.NewGuid());

            // Constructing WWW starts the request, and any exception while building or starting it
            // is swallowed.
            WWW www = new WWW(webRequestString);
        }
        catch
        { }
    }

    private void SaveLocalScore()
    {
        try
        {
            // Reports the score to GameCenter, then merges it into a ten-entry local list stored
            // as XML and kept highest first.
            GameCenter.Instance.ReportScore(GameManager.Score);

            int[] actualScores = XMLHelper.DeserializeObject<int[]>(Helper.GetLocalScorePath());
            bool isTenTop = false;
            int[] newScores = new int[10];
            int index = 0;

            if (actualScores != null)
            {
                // Inserts the score before the first smaller entry and copies the rest, up to ten
                // in all. With stored scores 900, 500, 300 and a score of 600, the list becomes
                // 900, 600, 500, 300 followed by six zeros.
                for (int i = 0; i < actualScores.Length && i < 10; i++)
                {
                    if (!isTenTop && GameManager.Score > actualScores[i] && index < 10)
                    {
                        isTenTop = true;
                        newScores[index] = GameManager.Score;
                        index++;
                    }
                    if (index < 10)
                    {
                        newScores[index] = actualScores[i];
                        index++;
                    }
                }
            }
            // A score not above any stored entry is appended if there is room, and with no stored
            // list it becomes the only entry.
            if (!isTenTop && index < 10)
            {
                newScores[index] = GameManager.Score;
            }
            // Always writes ten entries, with unused ones left at zero; any failure while reading
            // or writing is ignored.
            XMLHelper.Serialize(newScores, Helper.GetLocalScorePath());
        }
        catch (Exception)
        {

        }
    }

    private bool ShowRateUsBoard(bool isVictory)
    {
        bool showRateUs = false;
        // The prompt appears only while RateUsQuestion is false, after a level 5 win or a survival
        // score of at least 10000.
        if (!PlayerPrefsManager.RateUsQuestion)
        {
            if ((GameManager.LevelNumber == 5 && isVictory) || (GameManager.IsSurvival && GameManager.Score >= 10000))
            {
                showRateUs = true;
                GameObject rateUsBoard = Instantiate(RateUsBoardPrefab, new Vector3(0, 120, 0), Quaternion.identity) as GameObject;
                rateUsBoard.name = "RateUsBoard";
                RateUsController rateUsController = rateUsBoard.GetComponent<RateUsController>();
                // Gives the prompt a reference back to this board.
                rateUsController.resultBoard = this;
                rateUsBoard.transform.SetParent(InfoBox.transform, false);
            }
        }
        return showRateUs;
    }

    public void SetEndDialogsActive()
    {
        gameObject.SetActive(true);
        // Reactivates the result board and, if there is one, the buy board.
        ActivationOfDeactivationBoard("BuyBoard", true);
    }

    private GameObject ShowBuyBoard()
    {
        try
        {
            // Only a showcased product gets a buy board; otherwise null is returned.
            if (ProductShowCase != ProductShowcaseEnum.None)
            {
                // Hides the Defender object while the offer is up.
                GameObject.Find("Defender").SetActive(false);

                // Created inactive and named "BuyBoard" so that Update and SetEndDialogsActive can
                // find it by name, while ShowBoards decides when it becomes visible.
                GameObject buyBoard = Instantiate(BuyBoardPrefab, new Vector3(-1, -493, 0), Quaternion.identity) as GameObject;
                buyBoard.name = "BuyBoard";
                buyBoard.SetActive(false);

                StoreProduct buyProduct = MiceInvasionStore.Instance.GetProductByLocalId(ProductShowCase);
                // A shell's title joins its quantity text with the localized product name, and all
                // uniforms share one localized title.
                if (ProductShowCase == ProductShowcaseEnum.Shell)
                {
                    string shellName = LanguageManager.Instance.GetTextValue(buyProduct.GetNameKey);

                    GameObjectHelper.SetObjectChildTextWithoutLocalization(buyBoard, buyProduct.GetShellQuantityText() + shellName, "Title");
                }
                else
                {
                    GameObjectHelper.SetObjectChildText(buyBoard, "BonusBoard.NewUniform", "Title");
                }

                GameObjectHelper.SetObjectChildTextWithoutLocalization(buyBoard, buyProduct.FormattedPrice, "Price");

                Sprite itemImage = null;
                if (ProductShowCase == ProductShowcaseEnum.Shell)
                {
                    Sprite[] shellSprites = Resources.LoadAll<Sprite>(Helper.GetShotInfoPath());
                    // The shot sheet is indexed by CannonShot, so it must hold a sprite for
                    // Shell.
                    itemImage = shellSprites[(int)CannonShot.Shell];
                }
                else
                {
                    // Uniform sheets are found by the name of the showcase value, and their first
                    // frame is used.
                    Sprite[] uniformSprites = Resources.LoadAll<Sprite>(Helper.GetMouseUniformInfoPath(ProductShowCase.ToString()));
                    itemImage = uniformSprites[0];
                }

                GameObjectHelper.SetObjectChildImage(buyBoard, itemImage, "Panel/ItemImage");
                buyBoard.transform.SetParent(InfoBox.transform, false);

                AddOnClickListener(buyBoard, buyProduct);

                return buyBoard;
            }
        }
        catch (Exception)
        {
        }
        // Any failure while building the offer also returns null, so ShowBoards skips the buy
        // board.
        return null;
    }

    private void CreateStoreBoard(GameObject prefab, string name)
    {
        // Reuses a board already under InfoBox with this name, so repeated events never stack
        // duplicates.
        Transform t = InfoBox.transform.Find(name);
        if (t != null)
        {
            t.gameObject.SetActive(true);
        }
        else
        {
            GameObject board = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            board.transform.SetParent(InfoBox.transform, false);
            board.name = name;
        }
    }

    private void ActivationOfDeactivationBoard(string infoBoxBoard, bool active)
    {
        // A board that is not present is ignored.
        Transform t = InfoBox.transform.Find(infoBoxBoard);
        if (t != null)
        {
            t.gameObject.SetActive(active);
        }
    }
}
