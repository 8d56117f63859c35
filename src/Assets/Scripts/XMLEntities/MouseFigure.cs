/*
 * One mouse placed in a wave: its column, row, rank and saved health. Only the rank's name goes to
 * XML, since Type itself is ignored.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.XMLEntities
{
    [XmlRoot("mouse")]
    public class MouseFigure
    {
        public MouseFigure() { }

        public MouseFigure(int col, int row, MouseType type)
            : this()
        {
            this.Col = col;
            this.Row = row;
            this.Type = type;
        }

        public MouseFigure(int col, int row, MouseType type, float health)
            : this(col, row, type)
        {
            this.CurrentHealth = health;
        }

        /// <summary>
        /// Reads as the Type member name. On write, only the exact names Drummer, Officer, Private
        /// and Sergeant are recognised. Any other text leaves Type as it was, which is Private on a
        /// new figure because that is the enum's zero.
        /// </summary>
        [XmlAttribute("rank")]
        public string Rank
        {
            get
            {
                return this.Type.ToString();
            }
            set
            {
                if (value == MouseType.Drummer.ToString())
                {
                    this.Type = MouseType.Drummer;

                }
                else if (value == MouseType.Officer.ToString())
                {
                    this.Type = MouseType.Officer;
                }
                else if (value == MouseType.Private.ToString())
                {
                    this.Type = MouseType.Private;
                }
                else if (value == MouseType.Sergeant.ToString())
                {
                    this.Type = MouseType.Sergeant;
                }
            }
        }

        [XmlAttribute("col")]
        public int Col { get; set; }

        [XmlAttribute("row")]
        public int Row { get; set; }

        /// <summary>
        /// Zero, the default, means no saved health; WaveController applies it only when it is
        /// above zero.
        /// </summary>
        [XmlAttribute("health")]
        public float CurrentHealth { get; set; }

        [XmlIgnore]
        public MouseType Type { get; set; }
    }
}
