// Stand-in for the Everyplay replay-recording plugin: supported; keeps whether it is recording and
// whether the recording is paused, and prints what it does.
using UnityEngine;

public static class Everyplay
{
    private static bool recording;
    private static bool paused;

    public static void Initialize()
    {
    }

    public static bool IsSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return paused; }

    public static void StartRecording()
    {
        recording = true;
        paused = false;
        Engine.Out.WriteLine("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        recording = false;
        paused = false;
        Engine.Out.WriteLine("Everyplay: recording stopped");
    }

    public static void PauseRecording()
    {
        paused = recording;
    }

    public static void ResumeRecording()
    {
        paused = false;
    }
}
