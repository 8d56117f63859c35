/*
 * Coordinates all waves each frame through a shoot, stand and walk cycle. Once every wave in
 * firing position has finished shooting, all waves that are not idling are set to stand. Once
 * every wave is StandingFinished or Idling, all waves walk. Nothing advances while the game is
 * stopped.
 */
using Assets.Scripts;
using UnityEngine;

public class Attackers : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.IsGameStopped)
        {
            return;
        }

        // Waves already Idling are left alone, so they do not rejoin the standing step.
        if (AllFiringWavesInState(MouseState.ShootingFinished))
        {
            for (var i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
            {
                var waveGroup = SceneObjectsKeeper.Singleton.Waves[i];
                if (waveGroup.GroupState != MouseState.Idling)
                {
                    waveGroup.SetState(MouseState.Standing, MouseState.Idling);
                    waveGroup.StartStanding();
                }
            }
        }

        // Idling waves count as finished, so they never hold up the walk step; with no waves the
        // loop does nothing.
        bool allStandingFinished = true;
        for (var i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
        {
            var waveGroup = SceneObjectsKeeper.Singleton.Waves[i];
            if (waveGroup.GroupState != MouseState.StandingFinished && waveGroup.GroupState != MouseState.Idling)
                allStandingFinished = false;
        }

        if (allStandingFinished)
        {
            for (var i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
            {
                SceneObjectsKeeper.Singleton.Waves[i].SetState(MouseState.Walking);
            }
        }
    }

    /// <summary>
    /// Returns true only if at least one wave is in the state and no firing wave is in any other
    /// state except Idling. For example, one firing wave at ShootingFinished and one non-firing
    /// Walking wave gives true. A null or empty list gives false.
    /// </summary>
    private bool AllFiringWavesInState(MouseState state)
    {
        bool result = false;
        if (SceneObjectsKeeper.Singleton.Waves != null && SceneObjectsKeeper.Singleton.Waves.Count > 0)
        {
            for (var i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
            {
                var waveGroup = SceneObjectsKeeper.Singleton.Waves[i];
                if (waveGroup.GroupState == state)
                    result = true;

                if (waveGroup.IsInFiringPosition && (waveGroup.GroupState != state && waveGroup.GroupState != MouseState.Idling))
                    return false;
            }
        }
        return result;
    }
}
