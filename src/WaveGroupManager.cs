/*
 * Moves one group of attacker mice down the screen and coordinates when its members stop to shoot
 * or stand. Each wave registers with SceneObjectsKeeper on enable and unregisters on disable.
 * Attackers join and leave through AddAttacker and RemoveAttacker. Update walks Walking or Idling
 * groups downward. Shooting or Standing groups wait until every relevant attacker reports the
 * finished state, then return to Idling. Touching a "ShootStop" trigger makes the lowest wave in
 * range idle the waves above the line and start shooting across all waves below y =
 * MinimumPosToShoot. FixedUpdate scales and shifts the group with height.
 */
using Assets.Scripts;
using Assets.Scripts.StatsSettings;
using System.Collections.Generic;
using UnityEngine;

public class WaveGroupManager : MonoBehaviour
{
    /// <summary>
    /// This static threshold is shared by all waves: a wave whose y is below 23 counts as in firing
    /// range.
    /// </summary>
    public static float MinimumPosToShoot = 23f;
    public int WaveID { get; set; }
    public bool HasBonus { get; set; }

    private Transform _thisTransform;
    /// <summary>
    /// The transform is fetched once and cached for the frequent per-frame reads.
    /// </summary>
    public Transform ThisTransform
    {
        get
        {
            if (_thisTransform == null)
            {
                _thisTransform = this.gameObject.transform;
            }

            return _thisTransform;
        }
    }
    public MouseState GroupState;
    private List<Attacker> waveAttackers = new List<Attacker>();

    public List<Attacker> GetWaveAttackers
    {
        get { return waveAttackers; }
    }

    public bool IsInFiringPosition
    {
        get { return ThisTransform.position.y < MinimumPosToShoot; }
    }

    public void AddAttacker(Attacker attacker)
    {
        waveAttackers.Add(attacker);
    }

    public void RemoveAttacker(Attacker attacker)
    {
        waveAttackers.Remove(attacker);
    }

    /// <summary>
    /// Runs once per wave because of HasBonus, which is not cleared on disable. Sergeants and
    /// officers each add their BonusValue to a multiplier starting at 1, and drummers subtract
    /// theirs. For example, two sergeants at 0.1 give 1.2, and three drummers at 0.05 give 0.85.
    /// The three factors go to every attacker found under the group.
    /// </summary>
    public void InitBonus()
    {
        if (this.HasBonus == false)
        {
            int totalSergeant = 0;
            int totalOfficer = 0;
            int totalDrummer = 0;

            var sergeants = this.gameObject.GetComponentsInChildren<AttackerSergeant>();
            var officer = this.gameObject.GetComponentsInChildren<AttackerOfficer>();
            var drummer = this.gameObject.GetComponentsInChildren<AttackerDrummer>();

            if (sergeants != null)
            {
                totalSergeant = sergeants.Length;
            }

            if (officer != null)
            {
                totalOfficer = officer.Length;
            }

            if (drummer != null)
            {
                totalDrummer = drummer.Length;
            }

            float sergeantBonus = 1 + (totalSergeant * StatsContainer.Mice[MouseType.Sergeant].BonusValue);
            float officerBonus = 1 + (totalOfficer * StatsContainer.Mice[MouseType.Officer].BonusValue);
            float drummerBonus = 1 - (totalDrummer * StatsContainer.Mice[MouseType.Drummer].BonusValue);

            var childAttackers = this.gameObject.GetComponentsInChildren<Attacker>();

            foreach (var childAttacker in childAttackers)
            {
                childAttacker.ApplyInitialBonus(sergeantBonus, officerBonus, drummerBonus);
            }

            this.HasBonus = true;
        }
    }

    /// <summary>
    /// Every attacker in this wave that is not Running has the given bonus removed.
    /// </summary>
    public void UpdateBonus(MouseBonusEnum type, float value)
    {
        for (int i = 0; i < waveAttackers.Count; i ++)
        {
            if (waveAttackers[i].CurrentState != MouseState.Running)
            {
                this.waveAttackers[i].RemoveBonus(type, value);
            }
        }
    }

    private void OnEnable()
    {
        // A newly enabled wave always starts walking and becomes visible to the other waves' range
        // checks.
        GroupState = MouseState.Walking;
        SceneObjectsKeeper.Singleton.AddWave(this);
    }

    private void OnDisable()
    {
        SceneObjectsKeeper.Singleton.RemoveWave(this);
        // The list is cleared so that a re-enabled wave starts empty and its attackers must add
        // themselves again.
        this.waveAttackers.Clear();
        GroupState = MouseState.Idling;
    }

    private void Update()
    {
        if (GameManager.IsGameStopped)
            return;

        if (ThisTransform.childCount == 0)
        {
            // Deactivating an empty group triggers OnDisable, which unregisters it. The rest of
            // this Update still runs this frame.
            this.gameObject.SetActive(false);
        }

        if (GroupState == MouseState.Idling || GroupState == MouseState.Walking)
        {
            // Only a walking or idling group moves down; shooting and standing groups hold their
            // position until every child reports that it has finished.
            ThisTransform.Translate(Vector2.down * 2 * Time.deltaTime);

        }
        else if (GroupState == MouseState.Shooting)
        {
            if (GetChildState(MouseState.ShootingFinished))
            {
                // The group goes back to Idling, which resumes walking. Attackers already in
                // ShootingFinished, or Running, keep their state.
                this.SetState(MouseState.ShootingFinished, MouseState.Idling);
            }
        }
        else if (GroupState == MouseState.Standing)
        {
            if (GetChildState(MouseState.StandingFinished))
            {
                this.SetState(MouseState.StandingFinished, MouseState.Idling);
            }
        }
    }

    private void FixedUpdate()
    {
        try
        {
            // scale = (35 - y) * 0.011 + 0.7, and x = 9 - 9 * scale. For example, y = 35 gives
            // scale 0.7 and x 2.7, and y = 20 gives scale 0.865 and x about 1.22. The transform is
            // only changed while scale is between 0.7 and 0.99, which is y from about 8.6 to 35.
            float curPos = 35 - ThisTransform.position.y;
            float scale = curPos * 0.011f + 0.7f;
            if ((scale <= 0.99f) && (scale >= 0.7f))
            {
                float x = 9f - 9f * scale;
                ThisTransform.localScale = new Vector3(scale, scale, scale);
                ThisTransform.position = new Vector3(x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
            }
        }
        catch { }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("ShootStop"))
        {
            // If any registered wave is already in range and lower than this one, nothing happens,
            // so only the lowest wave in range starts the volley.
            var curPos = ThisTransform.position.y;
            for (int i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
            {
                var wave = SceneObjectsKeeper.Singleton.Waves[i];
                if (wave.transform.position.y < MinimumPosToShoot && wave.transform.position.y < curPos)
                {
                    return;
                }
            }
			
			// Waves above the line are idled first, and then the waves in range are told to aim.
			SetIdlingWaves();
			this.StartShooting();
        }
    }

    /// <summary>
    /// Waves at or above the threshold are set to Idling. Idling groups still move down in Update,
    /// so they keep approaching.
    /// </summary>
    private void SetIdlingWaves()
    {
        if (SceneObjectsKeeper.Singleton.Waves == null || SceneObjectsKeeper.Singleton.Waves.Count == 0)
            return;

        for (int index = 0; index < SceneObjectsKeeper.Singleton.Waves.Count; index++)
        {
            var wave = SceneObjectsKeeper.Singleton.Waves[index];
            if (wave.gameObject.transform.position.y >= MinimumPosToShoot)
            {
                wave.SetState(MouseState.Idling);
            }
        }
    }

    /// <summary>
    /// Returns true when every non-null attacker is in the given state, Running or Idling. An empty
    /// list also gives true.
    /// </summary>
    private bool GetChildState(MouseState state)
    {
        for (int i = 0; i < waveAttackers.Count; i++)
        {
            var attacker = waveAttackers[i];
            if (attacker != null && attacker.CurrentState != state && attacker.CurrentState != MouseState.Running
                && attacker.CurrentState != MouseState.Idling)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Drummers are marked StandingFinished at once, and the other non-running attackers get a
    /// stand-up trigger chosen by their current pose. GroupState is not changed here.
    /// </summary>
    public void StartStanding()
    {
        for (int i = 0; i < waveAttackers.Count; i ++)
        {
            var attacker = waveAttackers[i];

            if (attacker != null && attacker.CurrentState != MouseState.Running)
            {
                // Idling for drummer
                if (attacker.GetMouseType == MouseType.Drummer)
                {
                    attacker.CurrentState = MouseState.StandingFinished;
                }
                else
                {
                    // trigger animation - standing
                    if(attacker.CurrentPose == MousePose.Crouch)
                    {
                        attacker.AttackerAnimator.SetTrigger("crouch_walk");
                    }
                    else{
                        attacker.AttackerAnimator.SetTrigger("stand_walk");
                    }

                    attacker.CurrentPose = MousePose.Stand;
                }                
            }
        }
    }

    /// <summary>
    /// This wave is switched to Shooting first. It is itself in range when called from the trigger,
    /// so the loop below may overwrite its state.
    /// </summary>
    private void StartShooting()
    {
        GroupState = MouseState.Shooting;

        if (SceneObjectsKeeper.Singleton.Waves == null || SceneObjectsKeeper.Singleton.Waves.Count == 0)
            return;

        for (int index = 0; index < SceneObjectsKeeper.Singleton.Waves.Count; index++)
        {
            var wave = SceneObjectsKeeper.Singleton.Waves[index];
            if (wave.transform.position.y < MinimumPosToShoot)
            {
                var shooting = false;
                for (int i = 0; i < wave.GetWaveAttackers.Count; i++)
                {
                    var attacker = wave.GetWaveAttackers[i];

                    if (attacker != null && attacker.CurrentState != MouseState.Running)
                    {
                        // Idling for drummer
                        if (attacker.GetMouseType == MouseType.Drummer)
                        {
                            // A drummer does not aim, so it is finished at once and cannot hold up
                            // the group's ShootingFinished check.
                            attacker.CurrentState = MouseState.ShootingFinished;
                            attacker.AttackerAnimator.SetTrigger("is_idling");
                        }
                        else
                        {
                            var pose = MousePose.Stand;

                            // ShoulIShoot decides per attacker and supplies the aiming pose
                            // through the out parameter.
                            if (attacker.ShoulIShoot(out pose))
                            {
                                // trigger animation - aiming
                                attacker.AttackerAnimator.SetTrigger(pose == MousePose.Crouch ? "aim_crouch" : "aim_stand");
                                attacker.CurrentPose = pose;
                                shooting = true;
                            }
                            else
                            {
                                attacker.SetState(MouseState.Idling);
                            }
                        }                                                
                    }
                }

                // A wave with no aiming attacker is idled.
                if (shooting)
                {
                    wave.GroupState = MouseState.Shooting;
                }
                else
                {
                    wave.GroupState = MouseState.Idling;
                    wave.SetState(MouseState.Idling);
                }
            }
        }
    }

    /// <summary>
    /// Sets the group state and forwards it to every attacker that is not Running.
    /// </summary>
    public void SetState(MouseState state)
    {
        GroupState = state;

        for (int i = 0; i < waveAttackers.Count; i ++)
        {
            if (waveAttackers[i].CurrentState != MouseState.Running)
            {
                waveAttackers[i].SetState(state);
            }
        }
    }

    /// <summary>
    /// Works like SetState(state) but also skips attackers already in ignoreState, so a finished
    /// attacker keeps that state.
    /// </summary>
    public void SetState(MouseState state, MouseState ignoreState)
    {
        GroupState = state;

        for (int i = 0; i < waveAttackers.Count; i ++)
        {
            var attacker = waveAttackers[i];
            if (attacker.CurrentState != ignoreState && attacker.CurrentState != MouseState.Running)
            {
                attacker.SetState(state);
            }
        }
    }
}
