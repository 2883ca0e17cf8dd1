using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb
{
    /// <summary>
    /// The settings apply to the current clip when it plays and on every Update.
    /// </summary>
    public class EvvavoModel : MonoBehaviour
    {
        public enum AnimationPlayTypeOptions
        {
            Direct,
            CrossFade
        }

        public enum LoopOptions
        {
            Looped,
            Once
        }

        public AnimationPlayTypeOptions SetPlayTypeOption = AnimationPlayTypeOptions.Direct;
        public LoopOptions SetLoopOption = LoopOptions.Looped;
        public float SetAnimationSpeed = 1.0f;

        public event Action<int> OnPaused;
        public event Action<int> OnStopped;

        public Animation Animation { get; private set; }
        public Dictionary<int, AnimationClip> Animations { get; } = new Dictionary<int, AnimationClip>();

        private float? _pausedTime;

        private int CurrentIndex => Animations.First(animationClip => animationClip.Value == Animation.clip).Key;

        private void Awake()
        {
            Animation = GetComponent<Animation>();
            foreach (AnimationState state in Animation)
            {
                Animations[Animations.Count] = state.clip;
            }
        }

        private void Update()
        {
            if (Animation.clip)
            {
                ApplySettings();
            }
        }

        public void SetAnimationByIndex(int index)
        {
            Animation.clip = Animations[index];
            // Resumes at time zero, so the clip plays from its start even if it was playing.
            _pausedTime = 0.0f;
            PlayAnimation();
        }

        public void PlayAnimation()
        {
            var state = ApplySettings();
            if (SetPlayTypeOption == AnimationPlayTypeOptions.CrossFade)
            {
                Animation.CrossFade(Animation.clip.name);
            }
            else
            {
                Animation.Play(Animation.clip.name);
            }

            state.time = _pausedTime ?? state.time;
            _pausedTime = null;
        }

        /// <summary>
        /// Stops playback but keeps the clip's time for PlayAnimation. Pause and stop raise their
        /// event only when they change something, so a host's own ClientRpc, which calls them
        /// again, raises nothing.
        /// </summary>
        public void PauseAnimation()
        {
            if (!Animation.isPlaying)
            {
                return;
            }

            _pausedTime = Animation[Animation.clip.name].time;
            Animation.Stop();
            OnPaused?.Invoke(CurrentIndex);
        }

        public void StopAnimation()
        {
            if (!Animation.isPlaying && _pausedTime == null)
            {
                return;
            }

            _pausedTime = null;
            Animation.Stop();
            OnStopped?.Invoke(CurrentIndex);
        }

        private AnimationState ApplySettings()
        {
            var state = Animation[Animation.clip.name];
            state.speed = SetAnimationSpeed;
            state.wrapMode = SetLoopOption == LoopOptions.Looped ? WrapMode.Loop : WrapMode.Once;
            return state;
        }
    }
}
