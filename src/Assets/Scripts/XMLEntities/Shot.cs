/*
 * Information entry for a cannon shot type. Kind holds a CannonShot value as an int, and the keys
 * come from its member name, e.g. Kind 1 gives Tutorial.GrapeShot and Tutorial.GrapeShot.Detail.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("shot")]
    public class Shot : InformationItem
    {
        public Shot() { }

        public Shot(int id, int rank)
        {
            this.ID = id;
            this.Kind = rank;
        }

        public Shot(int id, CannonShot rank)
        {
            this.ID = id;
            this.Kind = (int)rank;
        }

        [XmlAttribute("kind")]
        public int Kind { get; set; }

        public override string GetTitleKey()
        {
            return "Tutorial." + ((CannonShot)this.Kind).ToString();
        }

        public override string GetDescriptionKey()
        {
            return this.GetTitleKey() + ".Detail";
        }

        /// <summary>
        /// Every shot shares the one path from Helper.GetShotInfoPath.
        /// </summary>
        public override string GetImagePath()
        {
            return Helper.GetShotInfoPath();
        }


        public override TutorialEnum GetInfoType()
        {
            return TutorialEnum.Shot;
        }
    }
}
