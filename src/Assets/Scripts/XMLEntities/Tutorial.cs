/*
 * Information entry shaped like Story, with title key, description key and image taken from XML
 * attributes, but reported as TutorialEnum.Tutorial.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("tutorial")]
    public class Tutorial : InformationItem
    {
        public Tutorial() { }

        /// <summary>
        /// The description parameter is stored as DescriptionKey; the title key comes before the
        /// ID.
        /// </summary>
        public Tutorial(string titleKey, int id, string description, string image)
        {
            this.TitleKey = titleKey;
            this.ID = id;
            this.DescriptionKey = description;
            this.Image = image;
        }

        [XmlAttribute("title")]
        public string TitleKey { get; set; }

        [XmlAttribute("description")]
        public string DescriptionKey { get; set; }

        [XmlAttribute("image")]
        public string Image { get; set; }

        public override string GetTitleKey()
        {
            return this.TitleKey;
        }

        public override string GetDescriptionKey()
        {
            return this.DescriptionKey;
        }

        /// <summary>
        /// Returns the image attribute unchanged.
        /// </summary>
        public override string GetImagePath()
        {
            return this.Image;
        }

        public override TutorialEnum GetInfoType()
        {
            return TutorialEnum.Tutorial;
        }
    }
}
