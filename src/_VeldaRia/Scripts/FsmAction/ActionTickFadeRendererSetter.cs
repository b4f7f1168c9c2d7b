/*
 * Fades a named colour property on the target's AlraroRenderDataSetter from FromColor to ToColor
 * over Duration seconds of general tree time. It sets the colour as a runtime multiplier each
 * update and finishes once the fade completes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO;

namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionTickFadeRendererSetter : FsmStateAction
    {
        public FsmGameObject GameObject;
        public float Duration = 0.3f;
        public string ColorPropertyName = "_TintColor";
        public Color FromColor = Color.white;
        public Color ToColor = Color.clear;
        private float _timer;
        private AlraroRenderDataSetter _setter;
        public override void Awake()
        {
            if (Application.isPlaying)
            {
                _setter = GameObject.Value.GetComponent<AlraroRenderDataSetter>();
            }
        }

        public override void OnEnter()
        {
            _timer = 0;
        }


        public override void OnUpdate()
        {
            _timer += WbtTree.GeneralDeltaTime;
            // Color.Lerp clamps the ratio, so an overshooting final frame still writes exactly
            // ToColor. For example, Duration 0.3 with timer 0.15 gives the midpoint.
            float ratio = _timer / Duration;
            var color = Color.Lerp(FromColor, ToColor, ratio);
            _setter.SetRuntimeMultiplier(ColorPropertyName, color);
 

            if (ratio >= 1f)
            {
                Finish();
            }
        }
    }
}
