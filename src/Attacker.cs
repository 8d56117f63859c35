/*
 * Runs one attacking mouse: it moves along Direction every frame, fires pooled projectiles on a
 * random timer, and takes hits from cannon projectiles, passing secondary damage on to its
 * neighbours by their wave coordinates (WaveRowIndex, PositionInRow). Stats are read from
 * StatsSettings by mouse type in Awake and again in SetDefaultValues, which re-registers a reused
 * instance with its wave; OnDisable unregisters it. When health drops to zero the mouse enters the
 * Running state, runs off left or right under the dead-mouse container, adds score and updates the
 * wave bonus. Running mice are ignored by later hits, splash and shooting. Wave-level code drives
 * it through SetState, StartShooting, ShoulIShoot and StandingFinished.
 */
using System;
using Assets;
using Assets.Scripts;
using Assets.Scripts.Achievements;
using StatsSettings = Assets.Scripts.StatsSettings;

using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Attacker : MonoBehaviour
{
    /// <summary>
    /// Zero means the mouse stands still; SetDefaultValues sets it to 0, and a defeated mouse gets
    /// 4, 5 or 6, because Random.Range with ints excludes the upper bound.
    /// </summary>
    public float WalkingSpeed;

    /// <summary>
    /// Multiplied by WalkingSpeed and Time.deltaTime each frame; it starts as down and becomes left
    /// or right once the mouse is defeated.
    /// </summary>
    public Vector3 Direction = Vector3.down;

    /// <summary>
    /// Running marks a defeated mouse, which is skipped by damage, splash, shot blocking and
    /// StartShooting.
    /// </summary>
    public MouseState CurrentState;

    /// <summary>
    /// Decides whether Shoot fires from the GunCrouch or the GunStand child.
    /// </summary>
    public MousePose CurrentPose;

    public float Health;

    public AudioClip ShotSound;

    protected float _damage;

    /// <summary>
    /// Upper bound of the random extra wait that StartShooting adds before a shot.
    /// </summary>
    protected float _reload;

    protected int _score;

    protected MouseBonusEnum _bonus;

    protected float _bonusValue;

    protected float _healthBonus;

    /// <summary>
    /// Multipliers stored by ApplyInitialBonus; RemoveBonus adjusts the damage and reload
    /// multipliers and recomputes from base stats.
    /// </summary>
    protected float _damageBonus;

    protected float _reloadBonus;

    protected SpriteRenderer _renderer;

    private MouseShotPool _mouseShotPool;

    private Animator _attackerAnimator;

    /// <summary>
    /// Records that the idle animation was cleared after the game resumed, so the animator is only
    /// touched once per resume.
    /// </summary>
    private bool _isActivated = false;

    protected GameObject _deadMouseContainer;

    /// <summary>
    /// Cached wave that this mouse is registered with; set by SetDefaultValues and cleared in
    /// OnDisable.
    /// </summary>
    private WaveGroupManager parentWave;

    /// <summary>
    /// Looks up the scene object named DeadMouse only while nothing is cached; defeated mice are
    /// reparented under it.
    /// </summary>
    protected GameObject DeadMouseContainer
    {
        get
        {
            if (_deadMouseContainer == null)
                _deadMouseContainer = GameObject.Find("DeadMouse");

            return _deadMouseContainer;
        }
    }

    /// <summary>
    /// When the cache is empty, for example after OnDisable, it falls back to the nearest
    /// WaveGroupManager among the parents, without registering with it.
    /// </summary>
    public WaveGroupManager ParentWave
    {
        get
        {
            if (parentWave == null)
                parentWave = gameObject.GetComponentInParent<WaveGroupManager>();

            return parentWave;
        }
    }

    /// <summary>
    /// Grid coordinates inside the wave; splash damage and ShoulIShoot compare them, and rows 1 and
    /// 2 are treated specially there.
    /// </summary>
    public int WaveRowIndex { get; set; }
    public int PositionInRow { get; set; }
    /// <summary>
    /// Fetched lazily and enabled on first access; OnDisable clears the cache, so a reused mouse
    /// gets its animator fetched and re-enabled again.
    /// </summary>
    public Animator AttackerAnimator
    {
        get
        {
            if (_attackerAnimator == null)
            {
                _attackerAnimator = GetComponent<Animator>();
                _attackerAnimator.enabled = true;
            }

            return _attackerAnimator;
        }
    }

    public PointsPool PointsPoolScript { get; set; }

    /// <summary>
    /// Subclasses override this to pick their stats entry and achievement type; the base value None
    /// also skips the wave bonus update on death.
    /// </summary>
    public virtual MouseType GetMouseType
    {
        get
        {
            return MouseType.None;
        }
    }

    private void Awake()
    {
        var attackerStats = StatsSettings.StatsContainer.Mice[GetMouseType];
        Health = attackerStats.Health;
        _damage = attackerStats.Damage;
        _score = attackerStats.Score;
        _reload = attackerStats.Reload;

        _bonus = attackerStats.Bonus;
        _bonusValue = attackerStats.BonusValue;
    }

    // Use this for initialization
    void Start()
    {
        // Unlocks this mouse type in the saved player preferences when it first starts.
        PlayerPrefsManager.UnlockMouse(GetMouseType);
        
        _renderer = GetComponentInChildren<SpriteRenderer>();
        _attackerAnimator = GetComponent<Animator>();
        // Shoot depends on this pool, found by its scene object name.
        _mouseShotPool = GameObject.Find("MouseProjectiles").GetComponent<MouseShotPool>();
    }

    // Update is called once per frame
    void Update()
    {
        // While the game is stopped the mouse is forced to idle and _isActivated is cleared, so
        // the next resumed frame clears idle again; movement still continues whenever WalkingSpeed
        // is nonzero.
        if (GameManager.IsGameStopped)
        {
            AttackerAnimator.SetBool("is_idling", true);

            _isActivated = false;

            if (WalkingSpeed != 0)
            {
                transform.Translate(Direction * WalkingSpeed * Time.deltaTime);
            }
            return;
        }

        if (!GameManager.IsGameStopped && !_isActivated)
        {
            AttackerAnimator.SetBool("is_idling", false);
            _isActivated = true;
        }

        if (WalkingSpeed != 0)
        {
            transform.Translate(Direction * WalkingSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Unregisters only through the cached reference, then resets state and the animator cache so a
    /// pooled instance starts clean when reused.
    /// </summary>
    void OnDisable()
    {
        if (parentWave != null)
        {
            parentWave.RemoveAttacker(this);
        }
        parentWave = null;
        CurrentState = MouseState.Idling;
        _attackerAnimator = null;
    }

    void OnDestroy()
    {
        _attackerAnimator = null;
        _mouseShotPool = null;
        _renderer = null;
        _deadMouseContainer = null;
        PointsPoolScript = null;
    }

    /// <summary>
    /// Reparents to the attackers pool and then disables, which runs OnDisable and removes the
    /// mouse from its wave.
    /// </summary>
    private void DeactivateAttacker()
    {
        gameObject.transform.SetParent(GameManager.Instance.AttackersPool.transform);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Exceptions thrown while handling a collision are caught and discarded, so any step after the
    /// throwing one is skipped for that hit.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        try
        {
            if (collider.CompareTag("Border"))
            {
                DeactivateAttacker();
            }
            else if (collider.CompareTag("MouseFinishLine"))
            {
                // A defeated (Running) mouse that crosses the finish line costs nothing; a live
                // one adds a penalty modifier and deals 30 damage to the defender.
                if (CurrentState != MouseState.Running)
                {
                    GameManager.AddScoreModifier(ScoreModifierEnum.MouseGotThrough);

                    SceneObjectsKeeper.Singleton.CatDefender.ReceiveDamage(30);

                    DeactivateAttacker();
                }
            }
            else
            {
                // Any other collider only matters if it carries a CannonProjectile; the primary
                // hit is always applied before any splash.
                var shot = collider.GetComponent<CannonProjectile>();

                if (shot != null && CurrentState != MouseState.Running)
                {
                    ApplyPrimaryDamage(shot.Damage, false);

                    if (shot.Bonus != CannonShotBonusEnum.None)
                    {
                        // True when the shot's x is smaller than this mouse's x; this picks which
                        // side neighbour the directional bonuses hit.
                        var shotIsOnRight = shot.transform.position.x < transform.position.x;

                        switch (shot.Bonus)
                        {
                            // A two-by-two block: the mouse behind, plus one side neighbour in
                            // this row and the row behind. For a hit at row 1 position 3 with
                            // shotIsOnRight, splash lands on (2,3), (1,2) and (2,2).
                            case CannonShotBonusEnum.TwoByTwo:
                                for (var i = 0; i < ParentWave.GetWaveAttackers.Count; i++)
                                {
                                    var attacker = ParentWave.GetWaveAttackers[i];
                                    if (attacker.CurrentState != MouseState.Running)
                                    {
                                        // Skips the mouse that was hit directly.
                                        if (attacker.WaveRowIndex != WaveRowIndex || attacker.PositionInRow != PositionInRow)
                                        {
                                            if (attacker.WaveRowIndex == WaveRowIndex + 1 && PositionInRow == attacker.PositionInRow)
                                            {
                                                attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                            }
                                            else if (shotIsOnRight && PositionInRow - 1 == attacker.PositionInRow)
                                            {
                                                if (attacker.WaveRowIndex == WaveRowIndex || attacker.WaveRowIndex == WaveRowIndex + 1)
                                                {
                                                    attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                                }
                                            }
                                            else if (!shotIsOnRight && PositionInRow + 1 == attacker.PositionInRow)
                                            {
                                                if (attacker.WaveRowIndex == WaveRowIndex || attacker.WaveRowIndex == WaveRowIndex + 1)
                                                {
                                                    attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            // Only one side neighbour in the same row: a hit at (1,3) with
                            // shotIsOnRight splashes (1,2), otherwise (1,4).
                            case CannonShotBonusEnum.TwoByOne:
                                for (var i = 0; i < ParentWave.GetWaveAttackers.Count; i++)
                                {
                                    var attacker = ParentWave.GetWaveAttackers[i];
                                    if (attacker.CurrentState != MouseState.Running && attacker.WaveRowIndex == WaveRowIndex && attacker.PositionInRow != PositionInRow)
                                    {
                                        if (shotIsOnRight && PositionInRow - 1 == attacker.PositionInRow)
                                        {
                                            attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                        }
                                        else if (!shotIsOnRight && PositionInRow + 1 == attacker.PositionInRow)
                                        {
                                            attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                        }
                                    }
                                }
                                break;

                            // Applies only when the hit mouse is in row 1, splashing the three
                            // row-2 mice at positions p-1, p and p+1; a hit at (1,3) reaches row 2
                            // positions 2, 3 and 4.
                            case CannonShotBonusEnum.OneByOnePlusThreeByOne:
                                if (WaveRowIndex == 1)
                                {
                                    for (var i = 0; i < ParentWave.GetWaveAttackers.Count; i++)
                                    {
                                        var attacker = ParentWave.GetWaveAttackers[i];
                                        if (attacker.CurrentState != MouseState.Running && attacker.WaveRowIndex == 2)
                                        {
                                            if (attacker.PositionInRow == PositionInRow ||
                                                attacker.PositionInRow == PositionInRow - 1 ||
                                                attacker.PositionInRow == PositionInRow + 1)
                                            {
                                                attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                            }
                                        }
                                    }
                                }
                                break;

                            // Like TwoByTwo but both sides regardless of shot position: a hit at
                            // (1,3) splashes (2,3), (1,2), (2,2), (1,4) and (2,4).
                            case CannonShotBonusEnum.OneByOnePlusNeigbours:
                                for (var i = 0; i < ParentWave.GetWaveAttackers.Count; i++)
                                {
                                    var attacker = ParentWave.GetWaveAttackers[i];
                                    if (attacker.CurrentState != MouseState.Running)
                                    {
                                        if (attacker.WaveRowIndex != WaveRowIndex || attacker.PositionInRow != PositionInRow)
                                        {
                                            if (attacker.WaveRowIndex == WaveRowIndex + 1 && PositionInRow == attacker.PositionInRow)
                                            {
                                                attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                            }
                                            else if (PositionInRow - 1 == attacker.PositionInRow)
                                            {
                                                if (attacker.WaveRowIndex == WaveRowIndex || attacker.WaveRowIndex == WaveRowIndex + 1)
                                                {
                                                    attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                                }
                                            }
                                            else if (PositionInRow + 1 == attacker.PositionInRow)
                                            {
                                                if (attacker.WaveRowIndex == WaveRowIndex || attacker.WaveRowIndex == WaveRowIndex + 1)
                                                {
                                                    attacker.ApplyPrimaryDamage(shot.SecondaryDamage, true);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }

                    }

                    // The projectile is used up only by a live mouse; shots pass through Running
                    // mice.
                    shot.gameObject.SetActive(false);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Resets a pooled mouse to base stats, facing down, standing and stationary, and registers it
    /// with the wave. ApplyInitialBonus multiplies the values set here, so it must come after this
    /// call.
    /// </summary>
    public void SetDefaultValues(WaveGroupManager wave)
    {
        var attackerStats = StatsSettings.StatsContainer.Mice[GetMouseType];
        Health = attackerStats.Health;
        _damage = attackerStats.Damage;
        _score = attackerStats.Score;
        _reload = attackerStats.Reload;
        _bonus = attackerStats.Bonus;
        _bonusValue = attackerStats.BonusValue;

        Direction = Vector3.down;
        CurrentPose = MousePose.Stand;

        WalkingSpeed = 0;

        parentWave = wave;
        parentWave.AddAttacker(this);
    }

    /// <summary>
    /// Only Walking and Idling change the animator; every other state is just stored.
    /// </summary>
    public void SetState(MouseState state)
    {
        switch (state)
        {
            case MouseState.Walking:
                AttackerAnimator.SetBool("is_idling", false);
                break;

            case MouseState.Idling:
                AttackerAnimator.SetBool("is_idling", true);
                break;

            default:
                break;
        }
        CurrentState = state;
    }

    /// <summary>
    /// Waits delay plus a random share of _reload: with _reload 2 and delay 0.5 the shot comes
    /// between 0.5 and 2.5 seconds later. Shoot fires only if the state is still Shooting by then,
    /// so a mouse defeated meanwhile never fires.
    /// </summary>
    public void StartShooting(float delay)
    {
        if (CurrentState != MouseState.Running)
        {
            var secondsToWait = (UnityEngine.Random.value * _reload) + delay;
            Invoke("Shoot", secondsToWait);

            CurrentState = MouseState.Shooting;
        }
    }

    public void StandingFinished()
    {
        CurrentState = MouseState.StandingFinished;
    }

    /// <summary>
    /// Counts blockers in this mouse's column. A row-2 mouse counts a row-1 mouse at the same
    /// position in its own wave. It also counts live mice at that position in other waves that are
    /// below MinimumPosToShoot and lower than its own wave. Two or more blockers means no shot; one
    /// means fire standing; none means fire crouching.
    /// </summary>
    public bool ShoulIShoot(out MousePose pose)
    {
        // Pending walk triggers are cleared first so they do not fire after the pose decision.
        AttackerAnimator.ResetTrigger("crouch_walk");
        AttackerAnimator.ResetTrigger("stand_walk");

        var enemyCount = 0;

        if (WaveRowIndex == 2)
        {
            for (var i = 0; i < ParentWave.GetWaveAttackers.Count; i++)
            {
                var attacker = ParentWave.GetWaveAttackers[i];

                if (attacker.WaveRowIndex == 1 && attacker.PositionInRow == PositionInRow)
                {
                    enemyCount++;
                    break;
                }
            }
        }

        // Counting stops at two because more blockers would not change the outcome.
        for (var j = 0; j < SceneObjectsKeeper.Singleton.Waves.Count; j++)
        {
            var wave = SceneObjectsKeeper.Singleton.Waves[j];

            if (wave.gameObject.transform.position.y < WaveGroupManager.MinimumPosToShoot)
            {
                if (wave.gameObject.transform.position.y < ParentWave.gameObject.transform.position.y)
                {
                    for (var i = 0; i < wave.GetWaveAttackers.Count; i++)
                    {
                        var attacker = wave.GetWaveAttackers[i];

                        if (attacker.CurrentState != MouseState.Running && attacker.PositionInRow == PositionInRow)
                        {
                            enemyCount++;
                            if (enemyCount >= 2)
                                break;
                        }
                    }
                }
            }

            if (enemyCount >= 2)
                break;
        }

        if (enemyCount >= 2)
        {
            pose = MousePose.Stand;
            return false;
        }
        else if (enemyCount == 1)
        {
            pose = MousePose.Stand;
            return true;
        }
        else
        {
            pose = MousePose.Crouch;
            return true;
        }
    }

    /// <summary>
    /// Called by name through Invoke from StartShooting. When the game is stopped it still reports
    /// ShootingFinished, so wave coordination can move on without a shot.
    /// </summary>
    void Shoot()
    {
        if (!GameManager.IsGameStopped)
        {
            Vector3 firePos = Vector3.zero;

            if (CurrentPose == MousePose.Crouch)
            {
                firePos = transform.FindChild("GunCrouch").position;
            }
            else
            {
                firePos = transform.FindChild("GunStand").position;
            }
            if (CurrentState == MouseState.Shooting)
            {
                _mouseShotPool.Fire(firePos, _damage);
                SoundHelper.PlayClipAtPoint(ShotSound, transform.position);

                CurrentState = MouseState.ShootingFinished;
            }
        }
        else
        {
            CurrentState = MouseState.ShootingFinished;
        }
    }

    /// <summary>
    /// Multiplies the current values, so it assumes they were just reset: health 100 with bonus 1.5
    /// becomes 150. The multipliers are kept for RemoveBonus.
    /// </summary>
    public void ApplyInitialBonus(float health, float damage, float reload)
    {
        _healthBonus = health;
        _damageBonus = damage;
        _reloadBonus = reload;

        Health *= health;
        _damage *= damage;
        _reload *= reload;
    }

    /// <summary>
    /// Reload adds to its multiplier and damage subtracts from its multiplier, each recomputed from
    /// base stats. Health loses base health times value but never drops below 1: with base 100 and
    /// value 0.2, health 50 becomes 30 and health 15 becomes 1.
    /// </summary>
    public void RemoveBonus(MouseBonusEnum type, float value)
    {
        if (type == MouseBonusEnum.None)
            return;
        else if (type == MouseBonusEnum.Reload)
        {
            _reloadBonus += value;

            _reload = StatsSettings.StatsContainer.Mice[GetMouseType].Reload * _reloadBonus;
        }
        else if (type == MouseBonusEnum.Damage)
        {
            _damageBonus -= value;

            _damage = StatsSettings.StatsContainer.Mice[GetMouseType].Damage * _damageBonus;
        }
        else if (type == MouseBonusEnum.Health)
        {
            var bonus = StatsSettings.StatsContainer.Mice[GetMouseType].Health * value;

            if (bonus >= Health)
                Health = 1;
            else
                Health -= bonus;
        }
    }

    /// <summary>
    /// secDamage is true for splash hits and only affects multi-kill tracking.
    /// </summary>
    private void ApplyPrimaryDamage(float damage, bool secDamage)
    {
        Health -= damage;

        if (Health <= 0)
        {
            // The points popup position is taken from the world position before the mouse starts
            // running away.
            var pos = new Vector3((transform.position.x - 9f) * 50, (transform.position.y - 16f) * 50 + 20, transform.position.z);

            CurrentState = MouseState.Running;

            // Mice left of x 9 run left and the rest run right; z is moved to 0.5 in both cases.
            if (transform.position.x < 9f)
            {
                AttackerAnimator.SetTrigger("run_left_trigger");
                Direction = Vector3.left;
                transform.position = new Vector3(transform.position.x, transform.position.y, 0.5f);
            }
            else
            {
                AttackerAnimator.SetTrigger("run_right_trigger");
                Direction = Vector3.right;
                transform.position = new Vector3(transform.position.x, transform.position.y, 0.5f);
            }

            // A direct kill sets the multi-kill flag. A later splash kill in survival mode then
            // adds the MultiKill modifier, or sets the flag if it was not set. A direct hit that
            // does not kill clears the flag.
            if (!secDamage)
            {
                GameManager.IsMultiKill = true;
            }
            else if (GameManager.IsSurvival)
            {
                if (GameManager.IsMultiKill)
                {
                    GameManager.AddScoreModifier(ScoreModifierEnum.MultiKill);
                }
                else
                {
                    GameManager.IsMultiKill = true;
                }
            }

            // The points shown are the delta that UpdateScore returns, not the raw _score.
            var pointsDelta = GameManager.UpdateScore(_score);

            PointsPoolScript.ShowPoint(pos, pointsDelta);

            this.gameObject.transform.parent = DeadMouseContainer.transform;

            WalkingSpeed = UnityEngine.Random.Range(4, 7);

            AchievementsRules.Instance.KilledEnemy(GetMouseType);

            // The wave bonus uses this type's base BonusValue from the stats table.
            if (GetMouseType != MouseType.None)
                ParentWave.UpdateBonus(_bonus, StatsSettings.StatsContainer.Mice[GetMouseType].BonusValue);
        }
        else
        {
            if (!secDamage)
            {
                GameManager.IsMultiKill = false;
            }
            
            TurnRed();
        }
    }

    /// <summary>
    /// Tints the sprite for 0.1 seconds; HideRed restores white through Invoke.
    /// </summary>
    private void TurnRed()
    {
        _renderer.color = new Color(0.8f, 0.5f, 0.41f, 1);
        Invoke("HideRed", 0.1f);
    }

    private void HideRed()
    {
        _renderer.color = Color.white;
    }
}
