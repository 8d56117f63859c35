using Assets.Scripts.StatsSettings;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Defender
{
    /// <summary>
    /// One kind of cannon ammo on its button: the quantity and its text. RoundShot never runs out;
    /// ammo with a positive ProductionTime gains one shot every ProductionTime physics steps while
    /// the game runs. Shells start from the stored quantity.
    /// </summary>
    public class CannonAmmoScript : MonoBehaviour
    {
        public CannonShot ShotType;
        public Text QuantityText;
        public int Quantity;
        public int Progress;

        public bool CanIShot
        {
            get { return ShotType == CannonShot.RoundShot || Quantity > 0; }
        }

        void Awake()
        {
            if (ShotType == CannonShot.Shell)
            {
                Quantity = PlayerPrefsManager.ShellQuantity;
            }
            RedrawTextComponent();
        }

        void FixedUpdate()
        {
            int productionTime = StatsContainer.CannonShots[ShotType].ProductionTime;
            if (!GameManager.IsGameStopped && productionTime > 0)
            {
                Progress++;
                if (Progress >= productionTime)
                {
                    Progress = 0;
                    Quantity++;
                    RedrawTextComponent();
                }
            }
        }

        public void RedrawTextComponent()
        {
            if (QuantityText != null)
            {
                QuantityText.text = Quantity.ToString();
            }
        }
    }
}
