/*
 * This exposes one trigger flag over a serialized set of colliders, and the setter writes it to
 * every collider in the set.
 */
using UnityEngine;

namespace Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb
{
    public class PlaceholderColliders : MonoBehaviour
    {
        [SerializeField]
        private Collider[] Colliders;
        public bool IsTrigger
        {
            get
            {
                // With no colliders this reports true. Otherwise only the first collider's flag is
                // read.
                if (Colliders == null || Colliders.Length == 0)
                {
                    return true;
                }

                return Colliders[0].isTrigger;
            }
            set
            {
                if (Colliders == null)
                {
                    return;
                }

                foreach (var col in Colliders)
                {
                    col.isTrigger = value;
                }
            }
        }
    }
}
