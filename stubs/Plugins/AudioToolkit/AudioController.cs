// Stand-in for the ClockStone Audio Toolkit plug-in: AudioController, AudioObject, AudioCategory (no sound, real bookkeeping).
using System.Collections.Generic;
using UnityEngine;

public class AudioCategory
{
    public string Name = string.Empty;
    public float Volume = 1f;
}

// A played sound or music. With no clips, a sound lasts no time: it completes in the next frame.
public class AudioObject
{
    public delegate void AudioEventDelegate(AudioObject audioObject);

    public string audioID;
    public AudioEventDelegate completelyPlayedDelegate;
    public bool isPaused;
    public bool isStopped;
    internal int startFrame;

    public void Stop()
    {
        if (isStopped) return;
        isStopped = true;
        AudioController.OnStopped(this);
    }

    internal void Complete()
    {
        isStopped = true;
        if (completelyPlayedDelegate != null) completelyPlayedDelegate(this);
    }
}

public class AudioController : MonoBehaviour
{
    public AudioCategory[] AudioCategories = new AudioCategory[0];
    public bool UnloadAudioClipsOnDestroy;

    private static readonly List<AudioObject> playing = new List<AudioObject>();
    private static AudioObject currentMusic;
    private static AudioController ticker;
    private static int lastTick = -1;

    public static AudioObject Play(string audioID) { return Play(audioID, Vector3.zero, null); }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj)
    {
        if (string.IsNullOrEmpty(audioID)) return null;
        AudioObject ao = new AudioObject { audioID = audioID, startFrame = Time.frameCount };
        playing.Add(ao);
        EnsureTicker();
        return ao;
    }

    // Replaces the current music; an empty id leaves no music playing.
    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        // The volume, delay and start time are ignored here, and the old music object is dropped
        // without Stop, unlike the plug-in, which plays the new music at that volume after the
        // delay and stops the previous track.
        currentMusic = null;
        if (string.IsNullOrEmpty(audioID)) return null;
        currentMusic = new AudioObject { audioID = audioID, startFrame = Time.frameCount };
        return currentMusic;
    }

    public static bool StopMusic(float fadeOut)
    {
        // The fade-out time is ignored, so the music stops at once, where the plug-in fades it out
        // over that many seconds.
        bool had = currentMusic != null;
        if (had) currentMusic.Stop();
        currentMusic = null;
        return had;
    }

    public static bool PauseMusic(float fadeOut)
    {
        if (currentMusic == null) return false;
        currentMusic.isPaused = true;
        return true;
    }

    public static bool UnpauseMusic(float fadeIn)
    {
        if (currentMusic == null) return false;
        currentMusic.isPaused = false;
        return true;
    }

    public static AudioObject GetCurrentMusic() { return currentMusic; }

    internal static void OnStopped(AudioObject ao)
    {
        playing.Remove(ao);
        if (ao == currentMusic) currentMusic = null;
    }

    private static void EnsureTicker()
    {
        if (ticker != null) return;
        ticker = FindObjectOfType<AudioController>();
        if (ticker != null) return;
        GameObject go = new GameObject("AudioController");
        DontDestroyOnLoad(go);
        ticker = go.AddComponent<AudioController>();
    }

    // Any live controller completes the sounds started in earlier frames, once per frame.
    void Update()
    {
        if (lastTick == Time.frameCount) return;
        lastTick = Time.frameCount;
        List<AudioObject> done = playing.FindAll(a => a.startFrame < Time.frameCount);
        foreach (AudioObject a in done)
        {
            playing.Remove(a);
            a.Complete();
        }
    }
}
