/*
 * Keeps a ring of pooled swords orbiting the buff subject's effect socket, driven by buff
 * callbacks. Create subscribes to the hat-throw event and builds one socket per stored capacity.
 * Each Add resizes the ring if the capacity changed and loads a new sword into a free socket. Each
 * Tick either releases every sword at once when an alpha strike is pending, or moves the sockets
 * around the circle. Remove drops the hat-throw subscription. Sockets are child GameObjects that
 * swords follow, so a resize keeps swords by reloading them into new sockets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlSwordController : MonoBehaviour, IBuffCreateHandler, IBuffAddHandler, IBuffTickHandler, IBuffRemoveHandler
    {
        public GameObject SwordPrefab;
        public float SpinSpeed = -90f;
        public float Radius = 2f;

        private Transform _spinCenter;
        private Transform _socketContainer;
        /// <summary>
        /// Current rotation of the ring in degrees. The value 90 puts socket 0 straight above the
        /// centre.
        /// </summary>
        private float _angle = 90;
        private SwordSocket[] _sockets;
        /// <summary>
        /// Set by AlphaStrike and acted on in the next OnBuffTick.
        /// </summary>
        private bool _alphaStrike;

        public void OnBuffCreate(RuntimeBuff instance)
        {
            EventChannelBus.Lib.OnHlbSkillHatThrow.AddListener(HlbActivateHatThrow);
            _spinCenter = instance.Subject.AcBase.EffectSocket;
            _socketContainer = transform;
            SetSocketCount(DataStoreBuff.GetCapacity(StaticDataPkBuff.Sword));
        }

        public void OnBuffRemove(RuntimeBuff instance)
        {
            EventChannelBus.Lib.OnHlbSkillHatThrow.RemoveListener(HlbActivateHatThrow);
        }

        public void OnBuffAdd(RuntimeBuff instance)
        {
            int amount = DataStoreBuff.GetCapacity(instance.StaticData.Id);
            if (_sockets.Length != amount)
            {
                SetSocketCount(amount);
            }

            // References to despawned swords are dropped so their sockets count as free.
            foreach (SwordSocket socket in _sockets)
            {
                if (!IsSwordActive(socket.Sword))
                {
                    socket.Sword = null;
                }
            }

            // Picks the first socket in array order that has no active sword.
            SwordSocket socket0 = _sockets.First(socket => !IsSwordActive(socket.Sword));
            Vector3 position = socket0.Transform.position;
            Vector3 dir = position - _spinCenter.position;
            // The sword's up axis is the radius turned 90 degrees, which is tangent to the circle.
            Quaternion rotation = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, 90) * dir);
            Sword sword = AlraroPool.Spawn(SwordPrefab, position, rotation).GetComponent<Sword>();
            socket0.LoadSword(sword);
        }

        /// <summary>
        /// True only for a non-null sword whose GameObject the pool reports as spawned and active.
        /// </summary>
        private bool IsSwordActive(Sword sword)
        {
            if (sword && AlraroPool.IsPoolSpawnedActiveGo(sword.gameObject))
            {
                return true;
            }

            return false;
        }

        public void OnBuffTick(RuntimeBuff instance, float deltaTime)
        {
            if (_alphaStrike)
            {
                // All active swords are released to wander and the buff is removed with true. The
                // tick then ends without repositioning.
                foreach (SwordSocket socket in _sockets.Where(socket => IsSwordActive(socket.Sword)))
                {
                    socket.Unleash();
                }

                instance.Subject.RemoveBuff(instance, true);
                return;
            }

            float localRadius = Radius;
            float localSpinSpeed = SpinSpeed;
            // With the perk, the defaults become radius 2.4 and speed −180 degrees per second. A
            // negative speed turns the ring clockwise.
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.JLly))
            {
                localRadius *= 1.2f;
                localSpinSpeed *= 2f;
            }

            int socketCount = _sockets.Length;
            // Sockets are evenly spaced. Four sockets sit 90 degrees apart, at 90, 180, 270 and
            // 360 degrees when _angle is 90.
            var angleGap = 360f / socketCount;
            for (int i = 0; i < socketCount; i++)
            {
                SwordSocket socket = _sockets[i];
                // A socket that still points at a sword that is no longer active is released, and
                // the buff is removed with false.
                if (socket.Sword && !IsSwordActive(socket.Sword))
                {
                    socket.Unleash();
                    instance.Subject.RemoveBuff(instance, false);
                }

                var angle = (_angle + i * angleGap) * Mathf.Deg2Rad;
                var dir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
                var position = _spinCenter.position + dir * localRadius;
                Transform socketTransform = socket.Transform;
                socketTransform.position = position;
                // The socket's right axis faces outward along the radius.
                socketTransform.right = dir;
            }

            _angle += localSpinSpeed * deltaTime;
            // The remainder keeps _angle between −360 and 360, whichever way the ring spins.
            _angle %= 360;
        }

        /// <summary>
        /// Active swords from the old sockets are collected and the old socket objects destroyed.
        /// The new sockets are then filled one sword each until the list runs out, and any extra
        /// sockets start empty.
        /// </summary>
        private void SetSocketCount(int socketCount)
        {
            List<Sword> aliveSwordList = null;
            if (_sockets != null)
            {
                aliveSwordList = _sockets.Where(socket => IsSwordActive(socket.Sword)).Select(socket => socket.Sword)
                    .ToList();
                foreach (SwordSocket item in _sockets)
                {
                    item.Dispose();
                }
            }

            _sockets = new SwordSocket[socketCount];
            for (int i = 0; i < socketCount; i++)
            {
                SwordSocket socket = new SwordSocket(_socketContainer);
                if (aliveSwordList != null && aliveSwordList.Count > 0)
                {
                    Sword sword = aliveSwordList.PopLast();
                    socket.LoadSword(sword);
                }

                _sockets[i] = socket;
            }
        }

        public void AlphaStrike()
        {
            _alphaStrike = true;
        }

        private void HlbActivateHatThrow(EventChannelSO eventChannelSO)
        {
            // A hat throw triggers the alpha strike only when the LlyHat perk is held.
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.LlyHat))
            {
                AlphaStrike();
            }
        }


        /// <summary>
        /// Owns one child transform under the container. A loaded sword is handed this transform
        /// and follows it.
        /// </summary>
        private class SwordSocket
        {
            public readonly Transform Transform;
            public Sword Sword;

            public SwordSocket(Transform container)
            {
                GameObject go = new GameObject("Socket");
                Transform socketTransform = go.transform;
                socketTransform.SetParent(container);
                Transform = socketTransform;
            }

            public void Dispose()
            {
                Destroy(Transform.gameObject);
            }

            public void LoadSword(Sword sword)
            {
                // Loading over a socket whose sword is still active pauses the editor through
                // Debug.Break, then replaces the reference anyway.
                if (this.Sword && AlraroPool.IsPoolSpawnedActiveGo(this.Sword.gameObject))
                {
                    Debug.Break();
                }

                this.Sword = sword;
                sword.ToSurroundState(Transform);
            }

            public void Unleash()
            {
                // Expects a loaded sword. The socket is empty afterwards.
                Sword.ToWanderState();
                Sword = null;
            }
        }
    }
}
