/*
 * Builds the store screen, one panel per product stacked vertically, and turns the purchase
 * results gathered by StoreBase into screen changes. Start subscribes the store events, loads the
 * product sprites and lays out the panels. Update applies queued purchases, marks owned durable
 * items as purchased, runs the achievement check and shows the success board, and raises the error
 * board when a failure was flagged.
 */
using Assets.Scripts;
using Assets.Scripts.Achievements;
using Assets.Scripts.Store;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class StoreController : StoreBase
{
    public GameObject StoreButtonPrefab;

    public GameObject PanelContainer;

    public MenuManager MenuManager;

    public GameObject ErrorBoard;

    public GameObject SuccessBoard;

    private Sprite[] sprites;

    #region MonoBehaviour

    private void Start()
    {
        InicializeStoreEvents();

        sprites = Resources.LoadAll<Sprite>(@"Images/Menu/Store/Products");

        LoadProducts();
    }

    private void Update()
    {
        if (MiceInvasionStore.Instance.GetProducts != null && MiceInvasionStore.Instance.GetProducts.Count > 0
            && productBought.Count > 0)
        {
            // Walks backward, so removing the current entry does not shift the ones still to be
            // visited.
            for (int i = productBought.Count - 1; i >= 0; i--)
            {
                ProductBought(productBought[i]);
                if (productBought[i].StoreProductType == ProductTypeEnum.Durable)
                {
                    // Finds the panel by name, which LoadProducts set to the product id.
                    Transform trans = PanelContainer.transform.Find(productBought[i].ProductId);
                    SetPurchasedText(trans.gameObject);
                }
                productBought.Remove(productBought[i]);
            }
            // Called once per batch of purchases, not once per product.
            AchievementsRules.Instance.ItemBought();

            SuccessBoard.SetActive(true);
        }

        if (errorOccured)
        {
            // Reset first, so the board is raised once per error.
            errorOccured = false;
            ErrorBoard.SetActive(true);            
        }        
    }

    private void OnDestroy()
    {
        DestroyEvents();
    }

    #endregion MonoBehaviour

    private void LoadProducts()
    {
        int x = 0;
        int y = 0;

        // Italian and French get a fixed title font size of 39.
        bool fontSizeCheck = LanguageManager.Instance.LoadedLanguage.ToLower().StartsWith("it") ||
                   LanguageManager.Instance.LoadedLanguage.ToLower().StartsWith("fr");

        foreach (StoreProduct sp in MiceInvasionStore.Instance.GetProducts)
        {
            // With worldPositionStays false in SetParent, these coordinates become the panel's
            // local position; each panel sits 340 units below the previous one, e.g. the third at
            // y = -680.
            GameObject panel = Instantiate(StoreButtonPrefab, new Vector3(x, y, 0), Quaternion.identity) as GameObject;

            panel.transform.SetParent(PanelContainer.transform, false);
            panel.transform.localScale = new Vector3(1f, 1f, 1f);

            panel.name = sp.ProductId;

            string productTitle = LanguageManager.Instance.GetTextValue(sp.GetNameKey);
            Transform titleTrans = panel.transform.Find("TitleText");
            if (titleTrans != null)
            {
                Text textComponentTitle = titleTrans.gameObject.GetComponent<Text>();
                if (textComponentTitle != null)
                {
                    // Shell packs get their quantity in front of the title, e.g. "100" plus the
                    // title; other products get no prefix.
                    textComponentTitle.text = sp.GetShellQuantityText() + productTitle;
                }
                if (fontSizeCheck)
                {
                    textComponentTitle.fontSize = 39;
                }
            }

            string productDescription = LanguageManager.Instance.GetTextValue(sp.GetDescriptionKey);
            GameObjectHelper.SetObjectChildTextWithoutLocalization(panel, sp.GetShellQuantityText() + productDescription, "DescriptionText");
            GameObjectHelper.SetObjectChildTextWithoutLocalization(panel, sp.FormattedPrice, "PriceText");
            GameObjectHelper.SetObjectChildImage(panel, sprites[sp.GetSpriteIndex], "ItemImage", null);

            // Owned durable products show the purchased panel and get no buy listener; packs
            // always stay buyable.
            if (sp.Bought && sp.StoreProductType == ProductTypeEnum.Durable)
            {
                SetPurchasedText(panel);
            }
            else
            {
                AddOnClickListener(panel, sp);
            }

            y = y - 340;
        }

        RectTransform container = PanelContainer.transform as RectTransform;
        if (container != null)
        {
            // Height follows the stacking, e.g. 10 products give 3400.
            container.sizeDelta = new Vector2(container.rect.width, MiceInvasionStore.Instance.GetProducts.Count * 340);
        }
    }

    private void SetPurchasedText(GameObject container)
    {
        if (container != null)
        {
            Transform trans = container.transform.Find("PurchasedPanel");
            trans.gameObject.SetActive(true);
        }
    }

    public void ChangeLanguage(string name)
    {
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.ChangeLanguage(name);
    }
}
