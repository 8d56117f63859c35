using System.Collections.Generic;
using Assets;
using Assets.Scripts;
using Assets.Scripts.Achievements;
using Assets.Scripts.Defender;
using UnityEngine;
using UnityEngine.UI;
using StatsSettings = Assets.Scripts.StatsSettings;

/// <summary>
/// The cat with its cannon. A tap on the field while the game runs moves the cat to the tapped x
/// and fires the selected shot when its ammo can fire and the shot has reloaded. Full health is
/// 100; CurrentAmmo holds one ammo per CannonShot, indexed by its value.
/// </summary>
public class Defender : MonoBehaviour
{
    public float Health = 100;
    public float MaxCatHealth = 100;
    public CannonAmmoScript[] CurrentAmmo;
    public CannonProjectile ShotPrefab;
    public ButtonHandling AmmoButtons;
    public AudioClip ShotSound;
    public Text HealthText;
    public Text ScoreText;
    public float MinPositionX = 1f;
    public float MaxPositionX = 17f;
    public float FieldHeight = 32f;

    private List<CannonProjectile> _shots = new List<CannonProjectile>();
    private float _lastShotTime = float.MinValue;

    void Awake()
    {
        SceneObjectsKeeper.Singleton.SetDefender(this);
    }

    void Start()
    {
        UpdateProgressHealth();
        UpdateScore();
    }

    void OnDestroy()
    {
        SceneObjectsKeeper.Singleton.DestroyDefender();
    }

    void Update()
    {
        if (!GameManager.IsGameStopped && Input.GetMouseButtonDown(0))
        {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(Mathf.Clamp(point.x, MinPositionX, MaxPositionX), transform.position.y, transform.position.z);
            Fire();
        }
    }

    /// <summary>
    /// Ammo other than RoundShot is used up one per shot; when the selected ammo runs out, the
    /// selection goes back to RoundShot.
    /// </summary>
    private void Fire()
    {
        CannonShot shot = GameManager.SelectedShot;
        CannonAmmoScript ammo = CurrentAmmo[(int)shot];
        StatsSettings.CannonShotStats stats = StatsSettings.StatsContainer.CannonShots[shot];
        if (!ammo.CanIShot || Time.time - _lastShotTime < stats.Reload)
        {
            return;
        }
        _lastShotTime = Time.time;

        GetShot().Fire(transform.position, transform.position.y + stats.Distance * FieldHeight, stats.Damage, stats.SecondaryDamage, stats.Bonus);
        if (shot != CannonShot.RoundShot)
        {
            ammo.Quantity--;
            ammo.RedrawTextComponent();
            if (shot == CannonShot.Shell)
            {
                PlayerPrefsManager.ShellQuantity = ammo.Quantity;
            }
        }
        AchievementsRules.Instance.ShellFired(shot);
        PlayerPrefsManager.UnlockWeapon(shot);
        SoundHelper.PlayClipAtPoint(ShotSound, transform.position);

        if (!ammo.CanIShot)
        {
            AmmoButtons.SelectAmmoType((int)CannonShot.RoundShot);
        }
    }

    private CannonProjectile GetShot()
    {
        CannonProjectile shot = _shots.Find(s => !s.gameObject.activeSelf);
        if (shot == null)
        {
            shot = Instantiate(ShotPrefab, transform.position, Quaternion.identity) as CannonProjectile;
            _shots.Add(shot);
        }
        return shot;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        MouseShot mouseShot = collider.GetComponent<MouseShot>();
        if (mouseShot != null)
        {
            ReceiveDamage((int)mouseShot.Damage);
            GameManager.AddScoreModifier(ScoreModifierEnum.BeingHit);
        }
    }

    public void ReceiveDamage(int damage)
    {
        Health = Mathf.Max(Health - damage, 0f);
        UpdateProgressHealth();
    }

    public void UpdateProgressHealth()
    {
        HealthText.text = (int)Health + "/" + (int)MaxCatHealth;
    }

    public void UpdateScore()
    {
        ScoreText.text = GameManager.Score.ToString();
    }

    public void HideShots()
    {
        foreach (CannonProjectile shot in _shots)
        {
            shot.gameObject.SetActive(false);
        }
    }
}
