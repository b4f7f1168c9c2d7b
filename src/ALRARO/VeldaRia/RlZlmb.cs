/*
 * Runs CreateLogicToBeRun from this object's position, pointing up. It fires first after StartTime
 * seconds and then every Interval seconds, but only while the Axe_Zlmb perk is held. The timer
 * keeps running either way.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlZlmb : MonoBehaviour
    {
        public float StartTime;
        public float Interval;
        public CreateLogic CreateLogicToBeRun;

        private ActorComponentBase _acBase;
        private float _elapsedTime;
        private bool _waitDelay;

        private void Awake()
        {
            // _acBase stays null when this object has no ActorComponentBase.
            TryGetComponent(out _acBase);
        }

        private void OnEnable()
        {
            // Every enable restarts the start delay.
            _elapsedTime = 0;
            _waitDelay = true;
        }

        private void Update()
        {
            // Nothing advances while the general delta time is zero or less.
            if (WbtTree.GeneralDeltaTime > 0)
            {
                Tick(WbtTree.GeneralDeltaTime);
            }
        }

        private void Tick(float deltaTime)
        {
            if (_waitDelay)
            {
                // Elapsed time is added after this check, so the first run happens on the tick
                // after the delay has passed.
                if (_elapsedTime > StartTime)
                {
                    RunCreateLogic();
                    _elapsedTime = 0;
                    _waitDelay = false;
                }

                _elapsedTime += deltaTime;
                return;
            }

            // Catches up on long frames. With Interval 1 and 2.5 s elapsed, it fires twice and
            // keeps 0.5 s.
            while (_elapsedTime > Interval)
            {
                RunCreateLogic();
                _elapsedTime -= Interval;
            }

            _elapsedTime += deltaTime;
        }

        private void RunCreateLogic()
        {
            if (PerkSystem.Instance.HasPerk(StaticDataPkPerk.Axe_Zlmb))
            {
                CreateLogicToBeRun.Run(_acBase, transform.position, Vector2.up, null, null);
            }
        }
    }
}
