/*
 * Information entry whose title key, description key and image path come straight from XML
 * attributes, reported as TutorialEnum.Story.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("story")]
    public class Story : InformationItem
    {
        public Story() { }

        /// <summary>
        /// Takes the title key before the ID, then the description key and image.
        /// </summary>
        public Story(string titleKey, int id, string descriptionKey, string image)
        {
            this.TitleKey = titleKey;
            this.ID = id;
            this.DescriptionKey = descriptionKey;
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
        /// Returns the stored image attribute as given, with no path built around it.
        /// </summary>
        public override string GetImagePath()
        {
            return this.Image;
        }

        public override TutorialEnum GetInfoType()
        {
            return TutorialEnum.Story;
        }
    }
}
