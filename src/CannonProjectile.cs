using Assets.Scripts;
using UnityEngine;

/// <summary>
/// A cannon shot flying straight up from the cat. A shot that reaches its distance without hitting
/// a mouse disappears and counts as missed; the mice put away the shots that hit them.
/// </summary>
public class CannonProjectile : MonoBehaviour
{
    public float Speed = 20f;
    public int Damage;
    public int SecondaryDamage;
    public CannonShotBonusEnum Bonus;
    private float _maxPositionY;

    public void Fire(Vector3 position, float maxPositionY, int damage, int secondaryDamage, CannonShotBonusEnum bonus)
    {
        transform.position = position;
        _maxPositionY = maxPositionY;
        Damage = damage;
        SecondaryDamage = secondaryDamage;
        Bonus = bonus;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (GameManager.IsGameStopped)
        {
            return;
        }

        transform.position += Vector3.up * Speed * Time.deltaTime;
        if (transform.position.y >= _maxPositionY)
        {
            gameObject.SetActive(false);
            GameManager.AddScoreModifier(ScoreModifierEnum.MissedShot);
        }
    }
}
