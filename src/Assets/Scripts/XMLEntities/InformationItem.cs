/*
 * Base for the information entries a level lists, each identified by ID. The base versions return
 * empty keys and paths and TutorialEnum.None; Story, Tutorial, Shot and Unit override them.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.XMLEntities
{
    public class InformationItem
    {
        public InformationItem() { }

        [XmlAttribute("id")]
        public int ID { get; set; }

        public virtual string GetTitleKey()
        {
            return string.Empty;
        }

        public virtual string GetDescriptionKey()
        {
            return string.Empty;
        }

        public virtual string GetImagePath()
        {
            return string.Empty;
        }

        public virtual TutorialEnum GetInfoType()
        {
            return TutorialEnum.None;
        }
    }
}
