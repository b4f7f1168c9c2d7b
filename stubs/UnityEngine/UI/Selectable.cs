// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, ToggleGroup and Slider (Unity UI): values, groups and events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // A CanvasGroup on this object or a parent that is not interactable turns the control off, as in Unity.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every CanvasGroup up to the root is checked; ignoreParentGroups is not read here,
            // while Unity stops climbing at a group that sets it.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.isActiveAndEnabled && !g.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        /// <summary>
        /// Internal here, so code outside this assembly cannot call it; in Unity UI it is public.
        /// </summary>
        internal void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                {
                    newGroup.NotifyToggleOn(this, true);
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            // In an active group the last toggle that is on cannot be switched off unless the group allows it.
            if (m_Group != null && m_Group.IsActive() && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        [NonSerialized] private List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>
        /// There is no check that toggle belongs to this group; Unity UI throws an
        /// ArgumentException when it does not.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle || t == null)
                {
                    continue;
                }
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
        }

        internal bool AnyTogglesOn()
        {
            return GetFirstActiveToggle() != null;
        }

        public Toggle GetFirstActiveToggle()
        {
            foreach (Toggle t in m_Toggles)
            {
                if (t != null && t.isOn)
                {
                    return t;
                }
            }
            return null;
        }

        private void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0], true);
            }
            Toggle first = GetFirstActiveToggle();
            if (first != null)
            {
                foreach (Toggle t in m_Toggles.ToArray())
                {
                    if (t != first && t != null && t.isOn)
                    {
                        t.isOn = false;
                    }
                }
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set { m_FillRect = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v)
            {
                return;
            }
            // fillRect is not moved or resized when the value changes; Unity UI's Slider updates
            // it to show the new value.
            m_Value = v;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
