/*
 * XML shape of one level: its identity, ammunition and pick-up counts, cat lives, score, selected
 * weapon, waves, information entries and survival mouse count. Both constructors start with empty
 * Waves and Informations lists. XmlSerializer maps each property to the attribute or element named
 * on it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("level")]
    public class Level
    {
        public Level()
        {
            Waves = new List<Wave>();
            Informations = new List<InformationItem>();
        }

        public Level(string name, int id)
            : this()
        {
            this.Name = name;
            this.ID = id;
        }

        [XmlElement("score")]
        public int CurrentScore { get; set; }

        /// <summary>
        /// This property has no XML attribute, so XmlSerializer writes it as a child element
        /// holding the vector's public fields.
        /// </summary>
        public Vector3 CurrentCatPosition { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("shrapnelShellPick")]
        public int ShrapnelShellPick { get; set; }

        [XmlAttribute("shellPick")]
        public int ShellPick { get; set; }

        [XmlAttribute("grapeShotPick")]
        public int GrapeShotPick { get; set; }

        [XmlAttribute("chainShotPick")]
        public int ChainShotPick { get; set; }

        [XmlAttribute("shrapnelShell")]
        public int ShrapnelShell { get; set; }

        [XmlAttribute("shell")]
        public int Shell { get; set; }

        [XmlAttribute("grapeShot")]
        public int GrapeShot { get; set; }

        [XmlAttribute("chainShot")]
        public int ChainShot { get; set; }

        [XmlAttribute("background")]
        public int Background { get; set; }

        [XmlAttribute("catLives")]
        public float CatLives { get; set; }

        [XmlAttribute("currentCatLives")]
        public float CurrentCatLives { get; set; }

        [XmlAttribute("MaxScore")]
        public int MaxLevelScore { get; set; }

        [XmlAttribute("selectedWeapon")]
        public int SelectedWeapon { get; set; }

        [XmlAttribute("id")]
        public int ID { get; set; }

        /// <summary>
        /// Each element name inside informations picks the subclass built on reading, e.g. a shot
        /// element becomes a Shot.
        /// </summary>
        [XmlArray("informations")]
        [XmlArrayItem("story", typeof(Story))]
        [XmlArrayItem("tutorial", typeof(Tutorial))]
        [XmlArrayItem("shot", typeof(Shot))]
        [XmlArrayItem("unit", typeof(Unit))]
        public List<InformationItem> Informations { get; set; }

        [XmlArray("waves")]
        [XmlArrayItem("wave")]
        public List<Wave> Waves { get; set; }

        /// <summary>
        /// Stored as the attribute mc; it is a long, like WaveController's generated mouse count.
        /// </summary>
        [XmlAttribute("mc")]
        public long SurvivalMouseCount { get; set; }

    }
}
