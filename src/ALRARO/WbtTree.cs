/*
 * Gives static access to three time nodes, General, Moment and Pause. Each node holds a scale and
 * derives scaled delta and elapsed time from it. The nodes are assigned in the inspector, and the
 * instance registers itself in Awake. The delta and time getters return 0 when there is no
 * instance, while the scale accessors and WaitForSeconds read it directly and need it present.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO
{
    public class WbtTree : MonoBehaviour
    {
        public enum ScaleType
        {
            General,
            Moment,
            Pause,
        }

        private static WbtTree _instance;

        public WbtTreeNode General;
        public WbtTreeNode Moment;
        public WbtTreeNode Pause;

        public static WbtTree Instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
        }

        #region General

        public static bool IsGeneralScaleNotZero()
        {
            // True for any positive scale; WbtPhysics uses it to skip the physics step at zero.
            return _instance.General.Scale01 > 0;
        }

        public static float GeneralScale
        {
            get { return _instance.General.Scale01; }
            set { _instance.General.Scale01 = value; }
        }

        public static float MomentScale
        {
            get { return _instance.Moment.Scale01; }
            set { _instance.Moment.Scale01 = value; }
        }

        public static float PauseScale
        {
            get { return _instance.Pause.Scale01; }
            set { _instance.Pause.Scale01 = value; }
        }

        public static float GetScale(ScaleType type)
        {
            switch (type)
            {
                case ScaleType.General: return GeneralScale;
                case ScaleType.Moment: return MomentScale;
                case ScaleType.Pause: return PauseScale;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static float GeneralDeltaTime
        {
            // Testing a Unity object as a bool gives false when it is null or destroyed, so these
            // getters then return 0.
            get { return _instance ? _instance.General.DeltaTime : 0; }
        }

        public static float MomentDeltaTime
        {
            get { return _instance ? _instance.Moment.DeltaTime : 0; }
        }

        public static float PauseDeltaTime
        {
            get { return _instance ? _instance.Pause.DeltaTime : 0; }
        }

        public static float GeneralFixedDeltaTime
        {
            get { return _instance ? _instance.General.FixedDeltaTime : 0; }
        }

        public static float MomentFixedDeltaTime
        {
            get { return _instance ? _instance.Moment.FixedDeltaTime : 0; }
        }

        public static float PauseFixedDeltaTime
        {
            get { return _instance ? _instance.Pause.FixedDeltaTime : 0; }
        }

        public static float GeneralTimeSinceLoad
        {
            get { return _instance ? _instance.General.TimeSinceLoad : 0; }
        }

        public static float MomentTimeSinceLoad
        {
            get { return _instance ? _instance.Moment.TimeSinceLoad : 0; }
        }

        public static float PauseTimeSinceLoad
        {
            get { return _instance ? _instance.Pause.TimeSinceLoad : 0; }
        }

        #endregion

        #region method

        /// <summary>
        /// "秒" 所指的時間 会受到 <paramref name="type"/> 对应缩放的影响.
        /// </summary>
        public static Coroutine WaitForSeconds(float seconds, ScaleType type)
        {
            // The coroutine runs on this component, so it stops if the WbtTree object is disabled
            // or destroyed.
            return _instance.StartCoroutine(WaitingForSeconds(seconds, type));
        }

        /// <summary>
        /// Adds the node's scaled delta each frame until the total reaches seconds; e.g. 1 second
        /// at scale 0.5 and 60 fps adds 1/120 per frame and ends after about 120 frames. At scale 0
        /// it never ends, and a value of 0 or less ends without yielding.
        /// </summary>
        private static IEnumerator WaitingForSeconds(float seconds, ScaleType type)
        {
            float timer = 0;
            while (timer < seconds)
            {
                switch (type)
                {
                    // The first increment comes before the first yield, so the starting frame's
                    // delta counts.
                    case ScaleType.General: timer += GeneralDeltaTime; break;
                    case ScaleType.Moment: timer += MomentDeltaTime; break;
                    case ScaleType.Pause: timer += PauseDeltaTime; break;
                    default:
                        throw new ArgumentOutOfRangeException("type", type, null);
                }

                yield return null; // wait for the next frame
            }
        }

        #endregion
    }
}
