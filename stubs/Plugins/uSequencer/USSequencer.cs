// Stand-in for the uSequencer plug-in: USSequencer (a cutscene that runs for Duration seconds, nothing shown).
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public delegate void PlaybackDelegate(USSequencer sequencer);

        public PlaybackDelegate PlaybackFinished;
        public PlaybackDelegate PlaybackStopped;
        public float Duration = 1f;
        public float RunningTime;
        public bool IsPlaying { get; private set; }

        public void Play() { IsPlaying = true; }

        public void Stop()
        {
            IsPlaying = false;
            RunningTime = 0f;
            if (PlaybackStopped != null) PlaybackStopped(this);
        }

        public void SetPlaybackTime(float time) { RunningTime = Mathf.Clamp(time, 0f, Duration); }

        public void ResetCachedData() { }

        void Update()
        {
            if (!IsPlaying) return;
            RunningTime += Time.deltaTime;
            if (RunningTime < Duration) return;
            RunningTime = Duration;
            IsPlaying = false;
            if (PlaybackFinished != null) PlaybackFinished(this);
        }
    }
}
