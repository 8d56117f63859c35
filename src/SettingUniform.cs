/*
 * Describes one uniform choice tile for either the mouse or the cat side and derives its look from
 * its state. SetUniform must be called first. It records the type and marks the tile selected when
 * that type equals the selected type. It also decides availability: type 0 on either side is
 * always available, and other types are available only if the matching store product is bought.
 * GetColor, GetScale and GetSpriteIndex then read that state to give the tile's tint, its size and
 * an index into the product sprite set.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Store;
using SmartLocalization;

public class SettingUniform : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}

    public bool IsSelected { get; set; }
    public bool IsAvailable { get; private set; }
    public bool IsMouseUniform { get; private set; }
    public int UniformType { get; private set; }
    public string Title { get; private set; }

    public Color GetColor
    {
        get
        {
            // Selection is checked before availability, so a selected tile gets the first color
            // whatever its availability. A tile that is neither selected nor available gets the
            // black tint.
            if (IsSelected)
            {
                return new Color(255,255,255);
            }
            if (IsAvailable)
            {
                return new Color(0.25f,0.25f,0.25f,255);
            }
            return new Color(0.0f,0.0f,0.0f,255);
        }
    }

    public Vector3 GetScale
    {
        get {
            if (IsSelected)
            {
                return new Vector3(1,1,1);
            }
            // Unselected tiles are drawn at 80% size.
            return new Vector3(0.8f,0.8f,0.8f);
        }
    }
    public int GetSpriteIndex
    {
        get
        {
            // A type matched by neither switch keeps index 0.
            int spriteIndex = 0;
            if (IsMouseUniform)
            {
                switch (UniformType)
                {
                    case (int)MouseUniformEnum.British:
                        spriteIndex = (int)ProductSpriteEnum.MiceBritish;
                        break;
                    case (int)MouseUniformEnum.Italian:
                        spriteIndex = (int)ProductSpriteEnum.MiceItalian;
                        break;
                    case (int)MouseUniformEnum.Walkdeck:
                        spriteIndex = (int)ProductSpriteEnum.MiceWalkdeck;
                        break;
                    case (int)MouseUniformEnum.Wurzbourg:
                        spriteIndex = (int)ProductSpriteEnum.MiceWurzbourg;
                        break;
                }

            }
            else
            {
                switch (UniformType)
                {
                    case (int)CatUniformEnum.French01:
                        spriteIndex = (int)ProductSpriteEnum.CatBasic;
                        break;
                    case (int)CatUniformEnum.French02:
                        spriteIndex = (int)ProductSpriteEnum.CatFrench;
                        break;
                    case (int)CatUniformEnum.Hanover:
                        spriteIndex = (int)ProductSpriteEnum.CatHanover;
                        break;
                }
            }
            return spriteIndex;
        }
    }

    public void SetUniform(bool isMouseUniform, int uniformType,int selectedType)
    {
        IsSelected = selectedType == uniformType;
        IsMouseUniform = isMouseUniform;
        UniformType = uniformType;
        // Type 0 returns before the store lookup, so Title stays unset for it.
        if ((isMouseUniform && uniformType == 0)|| (!isMouseUniform && uniformType == 0))
        {
            this.IsAvailable = true;
            return;
        }

        IsAvailable = false;
        
        // If no products are loaded, or none matches, the tile stays unavailable and untitled. For
        // example, mouse type 2 matches only the MiceWalkdeck product.
        if (MiceInvasionStore.Instance.GetProducts != null)
        {
            foreach (StoreProduct product in MiceInvasionStore.Instance.GetProducts)
            {
                if ((isMouseUniform && ((product.LocalID == ProductSpriteEnum.MiceItalian && uniformType == 1)
                    || (product.LocalID == ProductSpriteEnum.MiceWalkdeck && uniformType == 2)
                    || (product.LocalID == ProductSpriteEnum.MiceWurzbourg && uniformType == 3)))
                    || (!isMouseUniform && ((product.LocalID == ProductSpriteEnum.CatFrench && uniformType == 1)
                    || (product.LocalID == ProductSpriteEnum.CatHanover && uniformType == 2))))
                {
                    // The first matching product decides both availability (its Bought flag) and
                    // the localized title; the loop stops there.
                    IsAvailable = product.Bought;
                    Title = LanguageManager.Instance.GetTextValue(product.GetNameKey);
                    break;
                }
            }
        }
    }
}
