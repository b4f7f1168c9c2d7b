/*
 * Lets other actors follow this one in one of two ways. Either one follower is spawned per socket
 * and all of them chase this actor, or a chain is built in which each follower chases the one
 * before it. Chain links are kept through the Follower field. With IsResetFollower on, this
 * actor's death hands its Follower to the actor this one was following, which splices this actor
 * out of the chain. Scatter settings turn a count, a radius and an angle span into points on a
 * circle or an arc.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.Alraro
{
    public class ActorComponentFollowTarget : MonoBehaviour
    {
        /// <summary>
        /// Follower prefab. For a chain it must also carry ActorComponentFollowTarget and an hp
        /// component, because each link reads the first and SetTarget subscribes to the second.
        /// </summary>
        [SerializeField] private ActorComponentFollower FollowerGameObject;
        public Transform[] FollowSockets;

        public ActorComponentFollower Follower; // 后续队列里面的follower

        // 如果被追随的目标挂了，追随者是否要增加一个follower
        public bool IsResetFollower;
        private ActorComponentFollower _followerSelf;
        private ActorComponentHp _followTargetAcHp;

        [Header("生成多个socket")]
        public GameObject SpreadSocketsParent;

        [SerializeField] private ScatterData _socketScatterData;

        private void Awake()
        {
            // The handler is subscribed only when splicing is wanted. This actor then needs its
            // own follower component and its own hp component.
            if (IsResetFollower)
            {
                TryGetComponent(out _followerSelf);
                TryGetComponent(out _followTargetAcHp);
                _followTargetAcHp.OnGotDamageDead += ResetFollowerTargetOnDead;
            }
        }

        private void OnDisable()
        {
            if (_followTargetAcHp)
            {
                _followTargetAcHp.OnGotDamageDead -= ResetFollowerTargetOnDead;
            }
        }

        private void OnDestroy()
        {
            if (_followTargetAcHp)
            {
                _followTargetAcHp.OnGotDamageDead -= ResetFollowerTargetOnDead;
            }
        }

        private void ResetFollowerTargetOnDead(HitHurtEventData eventData)
        {
            if (Follower)
            {
                Debug.Log("Reset Follower");
                // Hands the downstream follower to this actor's own target, aimed at that target's
                // default socket. It then links it back so the chain stays unbroken.
                Follower.SetTarget(_followerSelf.FollowTarget, _followerSelf.FollowTarget.GetDefaultFollowSocket());
                _followerSelf.FollowTarget.SetFollower(Follower);
            }
        }

        public void SpawnFollowers()
        {
            // 这种情况，纯粹就是多个人跟着主角。
            foreach (var socket in FollowSockets)
            {
                // Every follower here targets this actor directly, and none of them is stored in
                // Follower.
                ActorComponentFollower follower = Instantiate(FollowerGameObject, socket.position, Quaternion.identity);
                follower.SetTarget(this, socket);
            }
        }

        private void SetFollower(ActorComponentFollower follower)
        {
            Follower = follower;
        }

        // 生成一个链条式的追踪器（一个追一个）
        public void CreateFollowersQueue()
        {
            // The first link chases this actor at its default socket. With no sockets that socket
            // is this transform, the loop adds nothing and only one follower exists.
            ActorComponentFollower follower
                = Instantiate(FollowerGameObject, GetDefaultFollowSocket().position, Quaternion.identity);
            follower.SetTarget(this, GetDefaultFollowSocket());
            SetFollower(follower);

            for (int i = 1; i < FollowSockets.Length; i++)
            {
                // Each new follower spawns at socket i but chases the previous follower's default
                // socket, not socket i. Three sockets give A chasing this actor, B chasing A and C
                // chasing B.
                var preFollower = follower.GetComponent<ActorComponentFollowTarget>();
                var item = Instantiate(FollowerGameObject, FollowSockets[i].position, Quaternion.identity);
                item.SetTarget(preFollower, preFollower.GetDefaultFollowSocket());
                preFollower.SetFollower(item);
                follower = item;
            }
        }

        private Transform GetDefaultFollowSocket()
        {
            if (FollowSockets.Length == 0)
            {
                return transform;
            }

            return FollowSockets[0];
        }

        private List<Vector2> GetScatterLocalPositions(ScatterData scatterData)
        {
            List<Vector2> positions = new List<Vector2>();

            int num = 0;
            float angleAdd = 0;
            if (scatterData.IsCircle)
            {
                // 圆圈，只有个数和半径
                num = scatterData.Num;
                // Num 4 gives 90 degree steps: AngleStart, +90, +180 and +270, with no point
                // repeating the start.
                angleAdd = (1f / num) * 360;
            }
            else
            {
                // 非圆圈
                num = scatterData.Num;
                // Num-1 gaps span the arc so both ends are included: Num 3 from 0 to 90 gives 0,
                // 45 and 90.
                angleAdd = (1f / (num - 1)) * (scatterData.AngleEnd - scatterData.AngleStart);
            }

            for (var i = 0; i < num; i++)
            {
                var angle = scatterData.AngleStart + i * angleAdd;
                angle *= Mathf.Deg2Rad;
                positions.Add(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * scatterData.Radius);
            }

            return positions;
        }
    }

    [System.Serializable]
    public class ScatterData
    {
        public bool IsCircle;
        public int Num;
        public float Radius;

        public float AngleStart;
        public float AngleEnd;
    }
}
