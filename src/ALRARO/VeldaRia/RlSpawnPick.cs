/*
 * Spawns Count pickups, pulling a fresh point for each one and optionally overriding its velocity.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ALRARO.VeldaRia
{
    public class RlSpawnPick : MonoBehaviour
    {
        public StaticDataPick PickToBeSpawn;
        public int Count = 1;
        public FlowInput2<Vector2> PointSource;
        public bool OverrideVelocity;
        public Vector2 Velocity;
        public UnityEvent SetupPick;
        public PickItem SpawnedPick { get; private set; }

        public void Execute()
        {
            for (int i = 0; i < Count; i++)
            {
                Vector2 point = PointSource.Pull();
                PickItem pick = PickSystem.Instance.SpawnPick(PickToBeSpawn, point);
                if (OverrideVelocity)
                {
                    pick.GetComponent<ActorComponentMovement>().SetVelocity(Velocity);
                }

                // SpawnedPick is set before SetupPick fires, so listeners read the pickup just
                // made. After the loop it holds the last pickup, and with Count at zero it keeps
                // its old value.
                SpawnedPick = pick;
                SetupPick.Invoke();
            }
        }
    }
}
