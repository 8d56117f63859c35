/*
 * Sets text, sprites, textures and colours on Unity UI components, either on a given game object
 * or on a child found by name with Transform.Find. The child setters look the child up and, except
 * for the unlocalized text setter, pass it to the matching component setter. Every setter quietly
 * does nothing when the child or the component is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public static class GameObjectHelper
    {
        /// <summary>
        /// The value for localizationKey comes from the SmartLocalization language manager.
        /// additionalText is appended right after it with no separator, so the caller must supply
        /// any spacing; by default nothing is appended.
        /// </summary>
        public static void SetObjectComponentText(GameObject gameObject, string localizationKey, string additionalText = "")
        {
            Text txt = gameObject.GetComponent<Text>();
            if (txt != null)
            {
                txt.text = SmartLocalization.LanguageManager.Instance.GetTextValue(localizationKey) + additionalText;
            }
        }

        /// <summary>
        /// This is an extension method. textName goes straight to Transform.Find, so it may be a
        /// slash-separated path below this object. Only the localized value is written, with no
        /// additional text.
        /// </summary>
        public static void SetObjectChildText(this GameObject gameObject, string localizationKey, string textName)
        {
            Transform txtTransform = gameObject.transform.Find(textName);
            if (txtTransform != null)
            {
                SetObjectComponentText(txtTransform.gameObject, localizationKey);
            }
        }

        /// <summary>
        /// Uses the same child lookup as SetObjectChildText, but writes text exactly as given,
        /// without going through the language manager.
        /// </summary>
        public static void SetObjectChildTextWithoutLocalization(GameObject gameObject, string text, string textName)
        {
            Transform txtTransform = gameObject.transform.Find(textName);
            if (txtTransform != null)
            {
                Text txt = txtTransform.gameObject.GetComponent<Text>();
                if (txt != null)
                {
                    txt.text = text;
                }
            }
        }

        /// <summary>
        /// The sprite is assigned whenever an Image is present. The colour changes only when one is
        /// passed, so a null colour keeps the Image's current tint.
        /// </summary>
        public static void SetObjectComponentImage(GameObject gameObject, Sprite sprite, Color32? color = null)
        {
            Image image = gameObject.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = sprite;
                if (color != null)
                {
                    image.color = color.Value;
                }
            }
        }

        /// <summary>
        /// This is an extension method. imageName is resolved by Transform.Find relative to this
        /// object, and nothing happens if no child matches.
        /// </summary>
        public static void SetObjectChildImage(this GameObject gameObject, Sprite sprite, string imageName, Color32? color = null)
        {
            Transform dImage = gameObject.transform.Find(imageName);
            if (dImage != null)
            {
                SetObjectComponentImage(dImage.gameObject, sprite, color);
            }
        }

        /// <summary>
        /// Works like SetObjectComponentImage, but for a RawImage, assigning a Texture instead of a
        /// Sprite.
        /// </summary>
        public static void SetObjectComponentRawImage(GameObject gameObject, Texture texture, Color32? color = null)
        {
            RawImage image = gameObject.GetComponent<RawImage>();
            if (image != null)
            {
                image.texture = texture;
                if (color != null)
                {
                    image.color = color.Value;
                }
            }
        }

        public static void SetObjectChildRawImage(GameObject gameObject, Texture texture, string imageName, Color32? color = null)
        {
            Transform dImage = gameObject.transform.Find(imageName);
            if (dImage != null)
            {
                SetObjectComponentRawImage(dImage.gameObject, texture, color);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no child of that name exists, so callers must
        /// check the result before using it.
        /// </summary>
        public static GameObject GetGameObjectChildElement(GameObject gameObject, string childName)
        {
            Transform child = gameObject.transform.Find(childName);
            return child != null ? child.gameObject : null;
        }

        public static void SetTextColor(GameObject gameObject, Color color)
        {
            Text txt = gameObject.GetComponent<Text>();
            if (txt != null)
            {
                txt.color = color;
            }
        }

        public static void SetImageColor(GameObject gameObject, Color color)
        {
            Image img = gameObject.GetComponent<Image>();
            if (img != null)
            {
                img.color = color;
            }
        }
    }
}
