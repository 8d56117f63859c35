/*
 * Information entry for a mouse rank. Rank holds a MouseType as an int, and the keys come from its
 * name, e.g. Rank 1 gives Tutorial.Sergeant and Tutorial.Sergeant.Detail.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("unit")]
    public class Unit : InformationItem
    {
        public Unit() { }

        public Unit(int id, int rank)
        {
            this.ID = id;
            this.Rank = rank;
        }

        public Unit(int id, MouseType rank)
        {
            this.ID = id;
            this.Rank = (int)rank;
        }

        [XmlAttribute("rank")]
        public int Rank { get; set; }

        public override string GetTitleKey()
        {
            return "Tutorial." + ((MouseType)this.Rank).ToString();
        }

        public override string GetDescriptionKey()
        {
            return this.GetTitleKey() + ".Detail";
        }

        /// <summary>
        /// The image follows the player's stored mouse uniform setting, cast to MouseUniformEnum,
        /// so value 2 requests the Walkdeck image for every rank.
        /// </summary>
        public override string GetImagePath()
        {
            string mouseUniform = ((MouseUniformEnum)PlayerPrefsManager.MouseUniform).ToString();
            return Helper.GetMouseUniformInfoPath(mouseUniform);
        }

        public override TutorialEnum GetInfoType()
        {
            return TutorialEnum.Unit;
        }
    }
}
