/*
 * Private mouse; only changes the type key used for stats and achievements.
 */
using UnityEngine;

public class AttackerPrivate : Attacker
{
    public override Assets.Scripts.MouseType GetMouseType
    {
        get
        {
            return Assets.Scripts.MouseType.Private;
        }
    }
}
