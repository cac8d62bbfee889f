// Stand-in for Master Audio (DarkTonic.MasterAudio): plays sound groups and tracks which variations play
// on which transform. No audio is produced; with no clips, a sound plays until stopped or faded out.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        static readonly List<SoundGroupVariation> playing = new List<SoundGroupVariation>();

        static MasterAudio()
        {
            EngineHost.ResetHooks += () => playing.Clear();
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f) => Play(sType, null, null);

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f,
            float? pitch = null, float delaySoundTime = 0f, string variationName = null)
            => Play(sType, sourceTrans, variationName);

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f,
            float? pitch = null, float delaySoundTime = 0f, string variationName = null)
            => Play(sType, sourceTrans, variationName).SoundPlayed;

        /// <summary>Every group plays (no scene configuration); volume, pitch and delay are not modelled.</summary>
        static PlaySoundResult Play(string sType, Transform source, string variationName)
        {
            if (string.IsNullOrEmpty(sType)) return new PlaySoundResult();
            var v = new SoundGroupVariation(sType, string.IsNullOrEmpty(variationName) ? sType : variationName, source);
            playing.Add(v);
            return new PlaySoundResult { ActingVariation = v, SoundPlayed = true };
        }

        public static void StopAllSoundsOfTransform(Transform sourceTrans)
        {
            foreach (var v in GetAllPlayingVariationsOfTransform(sourceTrans)) v.Stop();
        }

        public static List<SoundGroupVariation> GetAllPlayingVariationsOfTransform(Transform sourceTrans)
            => playing.FindAll(v => ReferenceEquals(v.ObjectToFollow, sourceTrans));

        internal static void Stopped(SoundGroupVariation v) => playing.Remove(v);
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation;
        public bool SoundPlayed;
    }

    /// <summary>One playing sound of a group, attached to the transform it was played at.</summary>
    public class SoundGroupVariation
    {
        internal SoundGroupVariation(string group, string variation, Transform source)
        {
            GroupName = group;
            name = variation;
            ObjectToFollow = source;
            IsPlaying = true;
        }

        public string GroupName { get; }
        public string name;
        public string VariationName => name;
        public Transform ObjectToFollow { get; private set; }
        public bool IsPlaying { get; private set; }

        public void Stop()
        {
            if (!IsPlaying) return;
            IsPlaying = false;
            MasterAudio.Stopped(this);
        }

        /// <summary>Stops the sound now; the fade duration is not modelled.</summary>
        public void FadeOutNow() => Stop();
    }
}
