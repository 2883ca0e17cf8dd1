/*
 * Each frame, this fits a capsule collider around the bone positions of every skinned mesh under
 * Root. CalculateBounds collects the descendant transforms of each renderer's root bone and grows
 * a world-space box over their positions. UpdateCollider then turns that box into the capsule's
 * center, height and radius. Toggle switches both the per-frame refit and the collider on or off
 * together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb
{
    public class AutoCapsuleCollider : MonoBehaviour
    {
        [SerializeField]
        private GameObject Root;

        [SerializeField]
        private CapsuleCollider Capsule;

        /// <summary>
        /// Reads and writes go straight to Capsule, so Capsule must be assigned before this
        /// property is used.
        /// </summary>
        public bool IsTrigger
        {
            get => Capsule.isTrigger;
            set => Capsule.isTrigger = value;
        }
        private void Update()
        {
            var bounds = CalculateBounds(Root);
            UpdateCollider(Capsule, bounds, Root);
        }

        /// <summary>
        /// Disabling the component stops Update, so a disabled capsule keeps its last fitted shape
        /// until it is re-enabled.
        /// </summary>
        public void Toggle(bool isActive)
        {
            enabled = isActive;
            Capsule.enabled = isActive;
        }

        /// <summary>
        /// When Root is missing, or no root bone has descendants, this returns an empty Bounds with
        /// zero center and size.
        /// </summary>
        private static Bounds CalculateBounds(GameObject root)
        {
            var transformsList = new List<Transform>();

            if (!root)
            {
                return new Bounds();
            }

            foreach (var skinnedMeshRenderer in root.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (!skinnedMeshRenderer)
                {
                    continue;
                }

                var rootBone = skinnedMeshRenderer.rootBone;
                if (!rootBone)
                {
                    continue;
                }

                // Only the root bone's descendants are added, not the root bone itself. A bone
                // shared by two renderers is added twice, which leaves the box unchanged.
                transformsList.AddRange(rootBone.GetComponentsInChildren<Transform>().Where(x => x != rootBone));
            }

            var firstTransform = transformsList.FirstOrDefault();
            if (!firstTransform)
            {
                return new Bounds();
            }
            
            // Starting with a zero-size box at a real bone keeps the world origin out of the
            // result. For example, bones at (1,0,0) and (3,2,0) give min (1,0,0) and max (3,2,0).
            var bounds = new Bounds(firstTransform.position, Vector3.zero);
            foreach (var transform in transformsList)
            {
                if (!transform)
                {
                    continue;
                }

                bounds.Encapsulate(transform.position);
            }

            return bounds;
        }
        
        private static void UpdateCollider(CapsuleCollider capsule, Bounds bounds, GameObject root)
        {
            // Bounds are world-space but capsule fields are local to Root's transform, so the
            // corners are converted, then reordered as a turned Root swaps them; with Root missing
            // the empty bounds stay as they are. This assumes the capsule sits on Root or shares
            // its space.
            if (root)
            {
                var localMin = root.transform.InverseTransformPoint(bounds.min);
                var localMax = root.transform.InverseTransformPoint(bounds.max);
                bounds.SetMinMax(Vector3.Min(localMin, localMax), Vector3.Max(localMin, localMax));
            }

            capsule.center = bounds.center;
            capsule.height = bounds.size.y;
            // The radius is the larger horizontal half-extent, so a box 0.6 wide and 0.4 deep
            // gives 0.3. The height is the full Y size.
            capsule.radius = Mathf.Max(bounds.extents.x, bounds.extents.z);
        }
    }
}
