/*
 * Passes a countdown along a chain. Check raises Next while RemainingCount is positive, and
 * Execute gives the RlSmLh under the pulled buff one less than this count.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ALRARO.VeldaRia
{
    public class RlSmLh : MonoBehaviour
    {
        public int RemainingCount = 1;
        public FlowInput2<RuntimeBuff> BuffToBeSetup;
        public UnityEvent Next;

        public void Check()
        {
            if (RemainingCount > 0)
            {
                Next.Invoke();
            }
        }

        public void Execute()
        {
            RlSmLh target = BuffToBeSetup.Pull().Object.GetComponentInChildren<RlSmLh>();
            target.RemainingCount = RemainingCount - 1;
        }
    }
}
