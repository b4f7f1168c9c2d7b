/*
 * Spawns Amount enemies of one type. Each gets its own point from the current stage's socket
 * manager, optionally far from the character, and is optionally flagged to skip its birth phase.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlSpawnEnemy : MonoBehaviour
    {
        public StaticDataEnemy Enemy;
        public int Amount = 1;
        public SocketAcquirement Socket;
        public bool FarFromHlb;
        public bool SkipBorn;
        public bool MustKill;

        public void Execute()
        {
            StageSocketManager stageSocketManager = BattleLogic.Instance.CurrentStage.SocketManager;
            for (int i = 0; i < Amount; i++)
            {
                SocketAcquirement.AcquirePoint(Socket, out var position, out var rotation, FarFromHlb, stageSocketManager);
                ActorComponentEnemy enemy = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, Enemy, position, rotation, MustKill);

                // SetSkipBorn needs both a created enemy and SkipBorn set. A failed creation just
                // moves on to the next enemy.
                if (!enemy || !SkipBorn)
                {
                    continue;
                }
                
                enemy.SetSkipBorn();
            }
        }
    }
}
