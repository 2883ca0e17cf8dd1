/*
 * This mirrors an EvvavoModel's playback settings and play state from the server to clients
 * through Netcode. On spawn, the server seeds three NetworkVariables from its model and subscribes
 * to the model's stop and pause events. Clients copy those variables into their own model and then
 * follow later changes. On each FixedUpdate the server pushes any changed setting and polls the
 * model's Animation to send play RPCs, while pause and stop reach clients through the event-driven
 * RPCs. OnNetworkDespawn removes the same handlers that spawn added for that role.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;

namespace Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb
{
    public class NetworkEvvavoModel : NetworkBehaviour
    {
        /// <summary>
        /// Server writes these from the local EvvavoModel; clients only copy them into their own
        /// model.
        /// </summary>
        public NetworkVariable<EvvavoModel.AnimationPlayTypeOptions> SetPlayTypeOption =
            new NetworkVariable<EvvavoModel.AnimationPlayTypeOptions>(EvvavoModel.AnimationPlayTypeOptions.Direct);

        public NetworkVariable<EvvavoModel.LoopOptions> SetLoopOption =
            new NetworkVariable<EvvavoModel.LoopOptions>(EvvavoModel.LoopOptions.Looped);

        /// <summary>
        /// The zero default is overwritten on the server at spawn with the model's speed.
        /// </summary>
        public NetworkVariable<float> SetAnimationSpeed = new NetworkVariable<float>(0.0f);

        /// <summary>
        /// These three fields are resolved at spawn. On the server, _isPlaying and
        /// _currentAnimationClip record what was last announced, and FixedUpdate compares them
        /// against the model's Animation.
        /// </summary>
        private EvvavoModel _targetBehaviour = null;
        private bool _isPlaying = false;
        private AnimationClip _currentAnimationClip;

        public override void OnNetworkSpawn()
        {
            // EvvavoModel must be on the same GameObject, because every handler below dereferences
            // it.
            _targetBehaviour = GetComponent<EvvavoModel>();

            if (IsServer)
            {
                SetPlayTypeOption.Value = _targetBehaviour.SetPlayTypeOption;
                SetLoopOption.Value = _targetBehaviour.SetLoopOption;
                SetAnimationSpeed.Value = _targetBehaviour.SetAnimationSpeed;

                _targetBehaviour.OnStopped += OnStopped;
                _targetBehaviour.OnPaused += OnPaused;
            }
            else
            {
                // Changes made before spawn arrive as the spawned values, not as change callbacks,
                // so they are copied first.
                _targetBehaviour.SetPlayTypeOption = SetPlayTypeOption.Value;
                _targetBehaviour.SetLoopOption = SetLoopOption.Value;
                _targetBehaviour.SetAnimationSpeed = SetAnimationSpeed.Value;
                SetPlayTypeOption.OnValueChanged += OnSetPlayTypeOptionChanged;
                SetLoopOption.OnValueChanged += OnSetLoopOptionChanged;
                SetAnimationSpeed.OnValueChanged += OnSetAnimationSpeedChanged;
            }
        }

        /// <summary>
        /// The index passed by the event is not forwarded, so clients pause whatever animation they
        /// currently hold.
        /// </summary>
        private void OnPaused(int index)
        {
            PauseClientRpc();
        }

        private void OnStopped(int index)
        {
            StopClientRpc();
        }

        private void OnSetPlayTypeOptionChanged(EvvavoModel.AnimationPlayTypeOptions oldValue,
            EvvavoModel.AnimationPlayTypeOptions newValue)
        {
            _targetBehaviour.SetPlayTypeOption = newValue;
        }

        private void OnSetLoopOptionChanged(EvvavoModel.LoopOptions oldValue, EvvavoModel.LoopOptions newValue)
        {
            _targetBehaviour.SetLoopOption = newValue;
        }

        private void OnSetAnimationSpeedChanged(float oldValue, float newValue)
        {
            _targetBehaviour.SetAnimationSpeed = newValue;
        }

        private void FixedUpdate()
        {
            if (!IsServer)
            {
                return;
            }

            if (SetPlayTypeOption.Value != _targetBehaviour.SetPlayTypeOption)
            {
                SetPlayTypeOption.Value = _targetBehaviour.SetPlayTypeOption;
            }

            if (SetLoopOption.Value != _targetBehaviour.SetLoopOption)
            {
                SetLoopOption.Value = _targetBehaviour.SetLoopOption;
            }

            // Speed differences of 0.001 or less are not sent. For example, a change from 1.0 to
            // 1.0005 leaves clients at 1.0 until a later change passes the threshold.
            if (Mathf.Abs(SetAnimationSpeed.Value - _targetBehaviour.SetAnimationSpeed) > 0.001f)
            {
                SetAnimationSpeed.Value = _targetBehaviour.SetAnimationSpeed;
            }

            // Play state is detected by polling: a change in isPlaying or in the playing clip sends
            // an RPC, so clients are told once per start or clip.
            if (_isPlaying != _targetBehaviour.Animation.isPlaying
                || (_isPlaying && _targetBehaviour.Animation.clip != _currentAnimationClip))
            {
                // Trace: clip A was announced, and the model switches to clip B while still
                // playing. The clip mismatch makes the test true, _isPlaying stays true, and the
                // else-if branch records B and sends B's index. When playback ends, _isPlaying
                // becomes false and neither branch sends anything.
                _isPlaying = _targetBehaviour.Animation.isPlaying;

                // When the same clip resumes, for example after a pause, the parameterless RPC
                // lets clients continue it instead of selecting a clip again.
                if (_isPlaying && _targetBehaviour.Animation.clip == _currentAnimationClip)
                {
                    PlayClientRpc();
                }
                else if (_isPlaying)
                {
                    _currentAnimationClip = _targetBehaviour.Animation.clip;
                    // The index sent is the key in the model's Animations whose value is the clip
                    // now playing.
                    PlayClientRpc(_targetBehaviour.Animations.Where(animationClip => animationClip.Value == _currentAnimationClip).First().Key);
                }
            }
        }

        [ClientRpc]
        private void PlayClientRpc()
        {
            _targetBehaviour.PlayAnimation();
        }
        
        [ClientRpc]
        private void PlayClientRpc(int index)
        {
            _targetBehaviour.SetAnimationByIndex(index);
        }

        [ClientRpc]
        private void PauseClientRpc()
        {
            _targetBehaviour.PauseAnimation();
        }

        [ClientRpc]
        private void StopClientRpc()
        {
            _targetBehaviour.StopAnimation();
        }

        /// <summary>
        /// This branches on the same IsServer test as OnNetworkSpawn, so each role removes only the
        /// handlers it added.
        /// </summary>
        public override void OnNetworkDespawn()
        {
            if (IsServer)
            {
                _targetBehaviour.OnStopped -= OnStopped;
                _targetBehaviour.OnPaused -= OnPaused;
            }
            else
            {
                SetPlayTypeOption.OnValueChanged -= OnSetPlayTypeOptionChanged;
                SetLoopOption.OnValueChanged -= OnSetLoopOptionChanged;
                SetAnimationSpeed.OnValueChanged -= OnSetAnimationSpeedChanged;
            }
        }
    }
}
