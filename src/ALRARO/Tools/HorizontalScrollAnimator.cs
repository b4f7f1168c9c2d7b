/*
 * Moves each listed transform sideways every frame by Speed times the general node's scaled delta.
 * Once a transform passes one bound it jumps to the other, so a row of slices loops without end
 * and stops when the general scale is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace ALRARO.Tools
{
    public class HorizontalScrollAnimator : MonoBehaviour
    {
        [SerializeField] private bool ScrollToLeft = true;
        [SerializeField] private float Speed;
        [SerializeField] private List<Transform> Slices;

        [FormerlySerializedAs("_startPosition")] 
        [SerializeField] private float LeftPos;
        
        [FormerlySerializedAs("_endPosition")] 
        [SerializeField] private float RightPos;

        void Awake()
        {
        }

        void Update()
        {
            foreach (var tr in Slices)
            {
                var pos = tr.position;
                
                if (ScrollToLeft)
                {
                    // Speed is in world units per scaled second; e.g. Speed 2 with a general delta
                    // of 0.01 shifts x by 0.02.
                    pos.x -= Speed * WbtTree.GeneralDeltaTime;
                    if (pos.x < LeftPos)
                    {
                        // Snaps exactly to the far bound, so any overshoot past LeftPos is
                        // dropped.
                        pos.x = RightPos;
                    }
                }
                else
                {
                    pos.x += Speed * WbtTree.GeneralDeltaTime;
                    if (pos.x > RightPos)
                    {
                        pos.x = LeftPos;
                    }
                }
                
                tr.position = pos;
            }
        }
    }
}
