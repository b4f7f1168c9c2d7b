/*
 * While playing, sets the global shader float _CustomTime to the general node's scaled time every
 * frame, so shaders animate with that scale.
 */
using UnityEngine;

namespace ALRARO
{
    [ExecuteInEditMode]
    public class WbtShaderCustomTime : MonoBehaviour
    {
        private static readonly int CustomTime = Shader.PropertyToID("_CustomTime");

        private void Update()
        {
            if (Application.isPlaying)
            {
                Shader.SetGlobalFloat(CustomTime, WbtTree.GeneralTimeSinceLoad);
            }
        }
    }
}
