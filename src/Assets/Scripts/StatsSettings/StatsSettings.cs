/*
 * Holds per-level stat values as plain mutable data containers. One class describes a cannon shot:
 * primary and secondary damage, distance, reload, a bonus kind and production time. The other
 * describes a unit with score, damage, health, reload, a MouseBonusEnum bonus and that bonus's
 * numeric value. Neither class validates or derives anything; each property simply reads or writes
 * its backing field. Both offer a parameterless constructor, which leaves every field at its
 * default (zero or the enum's zero value), and a full constructor that sets all fields at once.
 */
namespace Assets.Scripts.StatsSettings
{
    /// <summary>
    /// Statistics of CannonShot depending on the level
    /// </summary>
    public class CannonShotStats
    {
        private int _damage;
        private int _secondaryDamage;
        private float _distance;
        private float _reload;
        private CannonShotBonusEnum _bonus;
        private int _productionTime;

        public CannonShotStats()
        {
        }

        /// <summary>
        /// Sets all six fields in declaration order. Nothing is range-checked, so zero or negative
        /// damage, distance or reload values are stored exactly as given.
        /// </summary>
        public CannonShotStats(int damage, int secondaryDamage, float distance, float reload,
                               CannonShotBonusEnum bonus, int productionTime)
        {
            _damage = damage;
            _secondaryDamage = secondaryDamage;
            _distance = distance;
            _reload = reload;
            _bonus = bonus;
            _productionTime = productionTime;
        }

        public int Damage
        {
            get { return _damage; }
            set { _damage = value; }
        }

        public int SecondaryDamage
        {
            get { return _secondaryDamage; }
            set { _secondaryDamage = value; }
        }

        public float Distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public float Reload
        {
            get { return _reload; }
            set { _reload = value; }
        }

        public CannonShotBonusEnum Bonus
        {
            get { return _bonus; }
            set { _bonus = value; }
        }

        public int ProductionTime
        {
            get { return _productionTime; }
            set { _productionTime = value; }
        }

    }

    /// <summary>
    /// Statistics of Attacker depending on the level
    /// </summary>
    public class AttackerStats
    {
        private int _score;
        private int _damage;
        private int _health;
        private float _reload;
        private MouseBonusEnum _bonus;
        private float _bonusValue;

        public AttackerStats()
        {
        }

        /// <summary>
        /// The parameter order differs from the field order: bonusValue comes before the bonus
        /// enum, so positional callers must pass the float value fifth and the enum last.
        /// </summary>
        public AttackerStats(int score, int damage, int health, float reload, float bonusValue, MouseBonusEnum bonus)
        {
            _score = score;
            _damage = damage;
            _health = health;
            _reload = reload;
            _bonusValue = bonusValue;
            _bonus = bonus;
        }

        public int Score
        {
            get { return _score; }
            set { _score = value; }
        }

        public int Damage
        {
            get { return _damage; }
            set { _damage = value; }
        }

        public int Health
        {
            get { return _health; }
            set { _health = value; }
        }

        public float Reload
        {
            get { return _reload; }
            set { _reload = value; }
        }

        public MouseBonusEnum Bonus
        {
            get { return _bonus; }
            set { _bonus = value; }
        }

        public float BonusValue
        {
            get { return _bonusValue; }
            set { _bonusValue = value; }
        }
    }

}
