/*
 * Drummer mouse; only changes the type key used for stats and achievements.
 */
using UnityEngine;

public class AttackerDrummer : Attacker
{
    public override Assets.Scripts.MouseType GetMouseType
    {
        get
        {
            return Assets.Scripts.MouseType.Drummer;
        }
    }
}
