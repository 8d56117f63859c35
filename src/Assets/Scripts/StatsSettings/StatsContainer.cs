using System.Collections.Generic;

namespace Assets.Scripts.StatsSettings
{
    /// <summary>
    /// Static lookup tables for unit, shot and score tuning, filled once in the static constructor
    /// and never changed afterwards.
    /// </summary>
    public static class StatsContainer
    {
        static StatsContainer()
        {
            Mice = new Dictionary<MouseType, AttackerStats>();
            CannonShots = new Dictionary<CannonShot, CannonShotStats>();
            ScoreModifier = new Dictionary<ScoreModifierEnum, float>();

            // Dictionary.Add throws on a duplicate key, so each enum value may appear only once
            // per table.
            Mice.Add(MouseType.Private, new AttackerStats(100, 10, 105, 1.5f, 0f, MouseBonusEnum.None));
            Mice.Add(MouseType.Sergeant, new AttackerStats(150, 15, 110, 1.25f, 0.3f, MouseBonusEnum.Health));
            Mice.Add(MouseType.Officer, new AttackerStats(200, 20, 160, 1f, 0.3f, MouseBonusEnum.Damage));
            Mice.Add(MouseType.Drummer, new AttackerStats(150, 0, 150, 0f, 0.15f, MouseBonusEnum.Reload));

            // The last argument is the production time in physics steps: -1 for RoundShot and
            // Shell, which are never produced, and a positive number for the other shots.
            CannonShots.Add(CannonShot.RoundShot, new CannonShotStats(80, 0, 1f, 0.5f, CannonShotBonusEnum.None, -1));
            CannonShots.Add(CannonShot.GrapeShot, new CannonShotStats(80, 80, 0.6f, 0.65f, CannonShotBonusEnum.TwoByTwo, 300));
            CannonShots.Add(CannonShot.ChainShot, new CannonShotStats(120, 120, 0.72f, 0.7f, CannonShotBonusEnum.TwoByOne, 900));
            CannonShots.Add(CannonShot.ShrapnelShell, new CannonShotStats(120, 100, 0.85f, 0.75f, CannonShotBonusEnum.OneByOnePlusThreeByOne, 1500));
            CannonShots.Add(CannonShot.Shell, new CannonShotStats(250, 150, 0.9f, 1f, CannonShotBonusEnum.OneByOnePlusNeigbours, -1));

            // Three modifiers are negative and only MultiKill is positive.
            ScoreModifier.Add(ScoreModifierEnum.BeingHit, -0.35f);
            ScoreModifier.Add(ScoreModifierEnum.MissedShot, -0.15f);
            ScoreModifier.Add(ScoreModifierEnum.MouseGotThrough, -0.25f);
            ScoreModifier.Add(ScoreModifierEnum.MultiKill, 0.1f);
        }

        public static readonly Dictionary<MouseType, AttackerStats> Mice;

        public static readonly Dictionary<CannonShot, CannonShotStats> CannonShots;

        public static readonly Dictionary<ScoreModifierEnum, float> ScoreModifier;
    }
}
