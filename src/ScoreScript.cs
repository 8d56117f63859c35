/*
 * Shows a global and a local high-score table in two switchable containers. Start highlights the
 * global tab, shows the loading indicator and requests scores from the web service for this user,
 * reading them in the LoadScore coroutine. It then fills the local table at once from a score
 * file. Both paths end in CreateTable, which builds three parallel rich-text columns (places,
 * names, points) and, for the global table, resizes the panel to fit. LocalClick and GlobalClick
 * switch containers and button colors, and showLoading tracks whether the global request has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class ScoreScript : MonoBehaviour
{
    public static string serviceAddress = "http://www.scores.example";
    public static string gameGuid = "YOUR_GAME_GUID";
    public MenuManager menuManager;
    public GameObject loadingObject;
    public GameObject globalScoreContainer;
    public GameObject localScoreContainer;

    private ScoreType scoreType;      
    private string userId;
    private string userName;
    private bool showLoading=true;

    private Color highlightColor=new Color(0.968f,1.0f,0.69f);
    private Color normalColor = Color.white;

    // Use this for initialization
	void Start ()
	{
	    SetButtonColors(highlightColor, normalColor);
        SetVisibility(globalScoreContainer,localScoreContainer);
        loadingObject.SetActive(true);
	    userId = PlayerPrefsManager.UserUniqueId;
        userName = PlayerPrefsManager.UserName;
	    // The rnd parameter carries a fresh Guid so each request URL is unique. The user id and
	    // name are escaped, and a null name becomes an empty string.
	    var uri = string.Format("{0}/Services/RenvoNixService.svc/GetScore?GameGuid={1}&ScoreType={2}&UserId={3}&UserName={4}&rnd={5}", serviceAddress, gameGuid, (int)scoreType, Uri.EscapeDataString(userId), Uri.EscapeDataString(userName ?? string.Empty),Guid.NewGuid());
	    var www = new WWW(uri);
	    StartCoroutine(LoadScore(www));
	    LoadLocalScore();
	}

    /// <summary>
    /// Waits for the request to complete. On a network error nothing is drawn and the loading
    /// indicator stays visible. The request is disposed in finally even if parsing or table
    /// building throws.
    /// </summary>
    IEnumerator LoadScore(WWW www)
    {

        yield return www;

        try
        {
            if (www.error == null)
            {
                List<RenvoNixScoreDetail> scores = JsonScoreHelper.GetScores(www.text);
                CreateTable(scores,true);
            }
        }
        finally
        {
            www.Dispose();
        }
        
    }

    private void CreateTable(List<RenvoNixScoreDetail> scores, bool isGlobal)
    {
        Text points;
        Text places;
        Text names;

        // The global table's text columns sit under a Panel child, while the local ones sit
        // directly under their container. Clearing showLoading here is what tells GlobalClick that
        // the global request has finished.
        if (isGlobal)
        {
            points = GetText("Panel/txtPoints", this.globalScoreContainer);
            places = GetText("Panel/txtPlaces", this.globalScoreContainer);
            names = GetText("Panel/txtNames", this.globalScoreContainer);
            loadingObject.SetActive(false);
            showLoading = false;
        }
        else
        {
            points = GetText("txtPoints", this.localScoreContainer);
            places = GetText("txtPlaces", this.localScoreContainer);
            names = GetText("txtNames", this.localScoreContainer);
        }

        var fontColor = "#fcff00";

        points.supportRichText = true;
        names.supportRichText = true;
        places.supportRichText = true;

        StringBuilder strNames = new StringBuilder();
        StringBuilder strPlaces = new StringBuilder();
        StringBuilder strPoints = new StringBuilder();

        int lastOrder = -1;

        foreach (var renvoNixScoreDetail in scores)
        {
            // A gap in the Order sequence inserts an ellipsis row in all three columns. For
            // example, orders 1, 2, 3 followed by 57 put an ellipsis row before 57. A lastOrder of
            // -1 skips this check for the first entry.
            if (lastOrder != -1 && lastOrder + 1 != renvoNixScoreDetail.Order)
            {
                strNames.Append("..." + Environment.NewLine);
                strPlaces.Append("..." + Environment.NewLine);
                strPoints.Append("..." + Environment.NewLine);
            }

            lastOrder = renvoNixScoreDetail.Order;

            string name = renvoNixScoreDetail.Name;
            // A null or empty name skips truncation and prints as an empty row.
            if (!String.IsNullOrEmpty(name) && name.Length > 12)
            {
                name = name.Substring(0, 12);
            }

            // Rows whose UserId matches the current user are wrapped in a color tag in all three
            // columns. The newline sits inside the tag, so each colored line is closed on its own.
            if (userId == renvoNixScoreDetail.UserId)
            {
                strPlaces.AppendFormat("<color={0}>{1}.{2}</color>", fontColor,renvoNixScoreDetail.Order, Environment.NewLine);
                strPoints.AppendFormat("<color={0}>{1}{2}</color>",fontColor, renvoNixScoreDetail.Score, Environment.NewLine);
                strNames.AppendFormat("<color={0}>{1}{2}</color>", fontColor, name, Environment.NewLine);
            }
            else
            {
                strPlaces.AppendFormat("{0}.{1}", renvoNixScoreDetail.Order, Environment.NewLine);
                strPoints.AppendFormat("{0}{1}", renvoNixScoreDetail.Score, Environment.NewLine);
                strNames.AppendFormat("{0}{1}", name, Environment.NewLine);
            }
        }

        if (isGlobal)
        {
            strNames.Append("...");
            strPlaces.Append("...");
            strPoints.Append("...");
            RectTransform background = globalScoreContainer.transform.Find("Panel").GetComponent<RectTransform>();
            // Each row gets 60 units of height, plus three extra rows. For example, 10 scores give
            // 60*13 = 780, applied to the panel and to each text column.
            float newHeight = 60*(scores.Count + 3);
            background.sizeDelta = new Vector2(background.sizeDelta.x, newHeight);
            SetNewHeight(points,newHeight);
            SetNewHeight(places, newHeight);
            SetNewHeight(names, newHeight);
        }
        
        names.text = strNames.ToString();
        places.text = strPlaces.ToString();
        points.text = strPoints.ToString();
    }

    private void SetNewHeight(Text text,float newHeight)
    {
        var rectTransform = text.gameObject.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newHeight);
    }

    public void LocalClick()
    {
        SetVisibility(localScoreContainer,globalScoreContainer);
        SetButtonColors(normalColor, highlightColor);
        loadingObject.SetActive(false);
    }

    /// <summary>
    /// Restores the loading indicator only while the global request is still pending, as tracked by
    /// showLoading.
    /// </summary>
    public void GlobalClick()
    {
        SetVisibility(globalScoreContainer, localScoreContainer);
        SetButtonColors(highlightColor, normalColor);
        loadingObject.SetActive(showLoading);
    }

    /// <summary>
    /// Does nothing if the menu button container is not found in the scene.
    /// </summary>
    private void SetButtonColors(Color global, Color local)
    {
        GameObject menuButtons = GameObject.Find("Canvas/MenuButtons");
        if (menuButtons != null)
        {
            GameObject globalButton = menuButtons.transform.Find("GlobalButton/Text").gameObject;
            GameObject localButton = menuButtons.transform.Find("LocalButton/Text").gameObject;

            GameObjectHelper.SetTextColor(globalButton, global);
            GameObjectHelper.SetTextColor(localButton, local);     
        }        
    }

    /// <summary>
    /// Returns null when the child path does not exist under the parent.
    /// </summary>
    private Text GetText(string name, GameObject parent)
    {
        var child = parent.transform.Find(name);
        if (child != null)
        {
            return child.gameObject.GetComponent<Text>();
        }
        return null;
    }

    private void SetVisibility(GameObject visibleObj,GameObject hideObj)
    {
        visibleObj.SetActive(true);
        hideObj.SetActive(false);
    }

    /// <summary>
    /// Builds ten fixed rows ranked 1 to 10, each with a placeholder name. A missing or short score
    /// array pads with 0; for example, a 3-element file fills ranks 1–3 and leaves zeros for ranks
    /// 4–10. Any exception, such as an unreadable file, is swallowed and leaves the local texts
    /// unchanged.
    /// </summary>
    void LoadLocalScore()
    {
        try
        {
            String placeholderName = "............................";
            int[] scores = XMLHelper.DeserializeObject<int[]>(Helper.GetLocalScorePath());
            List<RenvoNixScoreDetail> detailList = new List<RenvoNixScoreDetail>();
            for (int i = 0; i < 10; i++)
            {
                RenvoNixScoreDetail detail = new RenvoNixScoreDetail();
                detail.Name = placeholderName;
                detail.Order = i + 1;
                if (scores != null && scores.Length > i)
                {
                    detail.Score = scores[i];
                }
                else
                {
                    detail.Score = 0;
                }
                detailList.Add(detail);
            }

            CreateTable(detailList, false);
        }
        catch
        {
            
        }
    }
}
