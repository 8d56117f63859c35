/*
 * XML shape of one wave: ID, a bonus flag in the attribute bon, one mouse element per mouse with
 * no wrapping element, and a saved position. WaveController treats that position as unset while it
 * is the zero vector.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("wave")]
    public class Wave
    {
        public Wave()
        {
            this.Mice = new List<MouseFigure>();
            this.HasBonus = false;
        }

        public Wave(int id)
            : this()
        {
            this.ID = id;
        }

        [XmlAttribute("bon")]
        public bool HasBonus { get; set; }

        [XmlAttribute("id")]
        public int ID { get; set; }

        [XmlElement("mouse")]
        public List<MouseFigure> Mice { get; set; }

        [XmlElement("position")]
        public Vector3 CurrentPosition { get; set; }
    }
}
