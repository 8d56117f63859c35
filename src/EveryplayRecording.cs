using UnityEngine;

/// <summary>
/// Records the fight as a replay when recording is on and the device supports it; at the end the
/// recording stops and the replay board is shown for a recording that was made.
/// </summary>
public class EveryplayRecording : MonoBehaviour
{
    public GameObject ReplayBoard;
    private bool _recorded;

    void Start()
    {
        if (PlayerPrefsManager.RecordGame && Everyplay.IsSupported())
        {
            Everyplay.StartRecording();
            _recorded = true;
        }
    }

    public void StopRecording()
    {
        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
        }
    }

    public void ShowBoard()
    {
        StopRecording();
        if (_recorded)
        {
            ReplayBoard.SetActive(true);
        }
    }
}
