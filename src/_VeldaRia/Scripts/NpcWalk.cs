/*
 * Gives an NPC a repeating cycle of waypoints taken from a WalkPath. SetPath takes the path's
 * point array and count and starts at the last point. Callers read GetCurrentPoint and call
 * UpdateCurrentPoint to move on, wrapping back to the first point. With EveryUpdate set, the path
 * is re-read every frame, which also resets the index to the last point.
 */
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts
{
    public class NpcWalk : MonoBehaviour
    {
        public WalkPath WalkPath;

        public Vector3 RunOutDestination;

        [SerializeField]
        private bool EveryUpdate;

        private Vector3[] _pathPoints;
        private int _num;
        private int _current;
        private ActorComponentMovement _acMovement;
        private bool _isFollowPath = true;
        private void Awake()
        {
            _acMovement = GetComponent<ActorComponentMovement>();
        }

        private void Update()
        {
            if (!WalkPath)
            {
                return;
            }

            if (EveryUpdate)
            {
                SetPath(WalkPath);
            }
        }

        public void SetPath(WalkPath walkPath)
        {
            WalkPath = walkPath;
            // Array assignment shares the WalkPath's own array, so points that the path refreshes
            // show up here too.
            _pathPoints = walkPath.Points;
            _num = walkPath.Num;
            // Starting at Num - 1 makes the first UpdateCurrentPoint wrap to index 0. With 4
            // points, index 3 becomes 0.
            _current = _num - 1;
        }

        public Vector3 GetCurrentPoint()
        {
            // With no points this returns the origin instead of indexing an empty path.
            if (_num == 0)
            {
                return Vector3.zero;
            }

            if (!_isFollowPath)
            {
                return RunOutDestination;
            }

            return _pathPoints[_current];
        }

        public void UpdateCurrentPoint()
        {
            if (_num == 0)
            {
                return;
            }

            // The modulo wraps the index: with 4 points, 3 goes back to 0.
            _current++;
            _current %= _num;
        }

        public void RunOut()
        {
        }

        public bool IsFollowPath()
        {
            return _isFollowPath;
        }
    }
}
