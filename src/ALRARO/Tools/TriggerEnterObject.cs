/*
 * Fires OnTrigger when a 2D collider whose tag was added enters, then ignores further entries
 * until TriggerEnable re-arms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALRARO.Tools
{
    public class TriggerEnterObject : MonoBehaviour
    {
        private List<String> _tags;

        public Action OnTrigger;
        private bool _triggerEnable = true;

        public void TriggerEnable()
        {
            _triggerEnable = true;
        }

        public void AddTag(string tg)
        {
            _tags.Add(tg);
        }

        void Awake()
        {
            // The list is only created here, so AddTag calls must come after Awake.
            _tags = new List<string>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (_triggerEnable)
            {
                foreach (var tg in _tags)
                {
                    // Matching uses the Unity tag of the entering collider's object.
                    if (other.CompareTag(tg))
                    {
                        OnTrigger.Invoke();
                        _triggerEnable = false;
                    }
                }
            }
        }
    }
}
