/*
 * Drives a character's set of Animators and child eye heads together. Awake finds every
 * EyeHeadPresentation under this object and sets each to Stare. ComeOut, Show and Return each
 * clear the three pending triggers before firing their own, so only the latest request is queued.
 * ActTeleporting sets a persistent bool and the eye heads' pupil spell flags instead of a trigger,
 * so it lasts until it is called again with the opposite value.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class FriendPawnPresentation : MonoBehaviour
    {
        private static readonly int AnimParaComeOut = Animator.StringToHash("ComeOut");
        private static readonly int AnimParaReturn = Animator.StringToHash("Return");
        private static readonly int AnimParaShow = Animator.StringToHash("Show");
        private static readonly int AnimParaTeleporting = Animator.StringToHash("Teleporting");

        /// <summary>
        /// Filled from the inspector; Awake does not look these up, and an empty array makes every
        /// call a no-op.
        /// </summary>
        public Animator[] Animators;
        public EyeHeadPresentation[] EyeHeads;

        private void Awake()
        {
            // Any value assigned in the inspector is replaced here by the components found on this
            // object and its children.
            EyeHeads = GetComponentsInChildren<EyeHeadPresentation>();
            foreach (EyeHeadPresentation eyehead in EyeHeads)
            {
                eyehead.SetState(EyeHeadPresentation.State.Stare);
            }
        }

        /// <summary>
        /// Teleporting is a bool parameter, not a trigger, so it is not cleared here.
        /// </summary>
        private void ResetAllTrigger()
        {
            // Clearing a trigger that was never set is harmless, so all three are reset on every
            // Animator before each new trigger is set.
            foreach (Animator animator in Animators)
            {
                animator.ResetTrigger(AnimParaComeOut);
                animator.ResetTrigger(AnimParaReturn);
                animator.ResetTrigger(AnimParaShow);
            }
        }

        public void ComeOut()
        {
            ResetAllTrigger();
            foreach (Animator animator in Animators)
            {
                animator.SetTrigger(AnimParaComeOut);
            }
        }

        public void Show()
        {
            ResetAllTrigger();
            foreach (Animator animator in Animators)
            {
                animator.SetTrigger(AnimParaShow);
            }
        }

        public void Return()
        {
            ResetAllTrigger();
            foreach (Animator animator in Animators)
            {
                animator.SetTrigger(AnimParaReturn);
            }
        }

        public void ActTeleporting(bool b)
        {
            foreach (Animator animator in Animators)
            {
                animator.SetBool(AnimParaTeleporting, b);
            }

            // Both pupil spell flags follow the same value as the Teleporting parameter, so the
            // animation and the eyes switch together.
            foreach (EyeHeadPresentation eyehead in EyeHeads)
            {
                eyehead.EnablePupilSpell = b;
                eyehead.EnablePupilSpellAdvance = b;
            }
        }
    }
}
