/*
 * Needs an ActorComponentHurt on the same GameObject and, in Awake, subscribes to its hurt event
 * with a handler whose body is empty.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class TestHurtActor : MonoBehaviour
    {
        private ActorComponentHurt _acHurt;

        private void Awake()
        {
            _acHurt = GetComponent<ActorComponentHurt>();
            _acHurt.OnGetHurt += OnGetHurt;
        }

        private void OnGetHurt(HitHurtEventData eventData)
        {
        }
    }
}
