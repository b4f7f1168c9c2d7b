// Stand-in for the Sprite Trail asset's SpriteTrail component (its enums and attributes are in src/SpriteTrail): records whether the trail is on; draws nothing.
using UnityEngine;

namespace SpriteTrail
{
    public class SpriteTrail : MonoBehaviour
    {
        [SerializeField] private bool m_TrailEnabled;

        // Stand-in addition: whether the trail is on.
        public bool IsTrailEnabled => m_TrailEnabled;

        public void EnableTrail()
        {
            m_TrailEnabled = true;
        }

        public void DisableTrail()
        {
            m_TrailEnabled = false;
        }
    }
}
