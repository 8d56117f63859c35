/*
 * One store entry as shown in the UI: price text, catalog id, name, durable or consumable, and
 * whether it is owned. The constructor maps the catalog id to a local product kind, and the
 * getters derive from that kind the sprite index, the localization keys and the shell amount a
 * pack adds. Ids are compared in lower case, and for packs both the catalog ids and underscore
 * variants are accepted.
 */
using Assets.Scripts;

public class StoreProduct
{
    public string FormattedPrice { get; private set; }

    public string ProductId { get; private set; }

    // Product local name
    public string Name { get; private set; }

    public ProductTypeEnum StoreProductType { get; private set; }

    /// <summary>
    /// Set by StoreBase.OnMarketPurchase after a purchase, as well as at construction.
    /// </summary>
    public bool Bought { get; set; }

    // LocalId (Advert, Cat hanover, mouse walkdek etc
    public ProductSpriteEnum LocalID { get; set; }

    public StoreProduct(string formattedPrice, string productId, string name, ProductTypeEnum type, bool bought)
    {
        FormattedPrice = formattedPrice;
        ProductId = productId;
        Name = name;
        StoreProductType = type;
        Bought = bought;

        // Lowercased first, so "CatFrench" also maps; an id with no case leaves LocalID at the
        // enum's default value.
        switch (productId.ToLower())
        {
            case "catfrench":
                {
                    LocalID = ProductSpriteEnum.CatFrench;
                    break;
                }
            case "cathanover":
                {
                    LocalID = ProductSpriteEnum.CatHanover;
                    break;
                }
            case "miceitalian":
                {
                    LocalID = ProductSpriteEnum.MiceItalian;
                    break;
                }
            case "micewalkdeck":
                {
                    LocalID = ProductSpriteEnum.MiceWalkdeck;
                    break;
                }
            case "micewurzbourg":
                {
                    LocalID = ProductSpriteEnum.MiceWurzbourg;
                    break;
                }
            case "removeadvertising":
                {
                    LocalID = ProductSpriteEnum.RemoveAdvertising;
                    break;
                }
            case "shell":
            case "shell100":
                {
                    LocalID = ProductSpriteEnum.Shell;
                    break;
                }
            case "shell_1000":
            case "shell1000":
                {
                    LocalID = ProductSpriteEnum.Shell_1000;
                    break;
                }
            case "shell_200":
            case "shell200":
                {
                    LocalID = ProductSpriteEnum.Shell_200;
                    break;
                }
            case "shell_500":
            case "shell500":
                {
                    LocalID = ProductSpriteEnum.Shell_500;
                    break;
                }
            default:
                {

                    break;
                }
        }
    }

    public int GetSpriteIndex
    {
        get
        {
            // Every shell pack shares the Shell sprite; other products use their LocalID value, so
            // the enum order must match the sprite order.
            if (ProductId.ToLower().StartsWith("shell"))
            {
                return (int)ProductSpriteEnum.Shell;
            }
            return (int)LocalID;
        }
    }

    /// <summary>
    /// For example, LocalID CatHanover gives "StoreItem.CatHanover"; every id starting with "shell"
    /// shares "StoreItem.Shell".
    /// </summary>
    public string GetNameKey
    {
        get
        {
            if (ProductId.ToLower().StartsWith("shell"))
            {
                return "StoreItem" + ".Shell";
            }

            return "StoreItem" + "." + LocalID.ToString();
        }
    }

    public string GetDescriptionKey
    {
        // Same key as GetNameKey with ".Detail" appended.
        get
        {
            if (ProductId.ToLower().StartsWith("shell"))
            {
                return "StoreItem" + ".Shell" + ".Detail";
            }

            return "StoreItem" + "." + LocalID.ToString() + ".Detail";
        }
    }

    /// <summary>
    /// Empty for products that are not packs, so it can be put in front of titles without a check;
    /// Shell_200 gives "200".
    /// </summary>
    public string GetShellQuantityText()
    {
        int quantity = GetShellQuantitty();
        if (quantity > 0)
        {
            return quantity.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Must agree with the pack amounts in MISoomlaStore; 0 for products that are not packs.
    /// </summary>
    public int GetShellQuantitty()
    {
        int quantity = 0;
        switch (LocalID)
        {
            case ProductSpriteEnum.Shell:
                {
                    quantity = 100;
                    break;
                }
            case ProductSpriteEnum.Shell_200:
                {
                    quantity = 200;
                    break;
                }
            case ProductSpriteEnum.Shell_500:
                {
                    quantity = 500;
                    break;
                }
            case ProductSpriteEnum.Shell_1000:
                {
                    quantity = 1000;
                    break;
                }
        }
        return quantity;
    }
}
