// Stand-in addition (no Unity counterpart): the start's and tests' input feed — key presses, mouse, clicks and hover on named objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;

namespace UnityEngine.InputSystem
{
    public static class InputFeed
    {
        private static readonly Dictionary<ButtonControl, int> s_Held = new Dictionary<ButtonControl, int>();
        private static readonly Key[] s_Keys = Enum.GetValues<Key>();
        private static readonly List<GameObject> s_Hovered = new List<GameObject>();
        private static Vector2 s_Scroll;
        private static bool s_ScrollPending;

        static InputFeed()
        {
            Hook();
        }

        // Presses a key (a Key name, case-insensitive; also LeftButton/RightButton/MiddleButton of the mouse) for the next frame only.
        public static void Press(string keyName)
        {
            Hold(keyName, 1);
        }

        // Holds a key for the next N frames.
        public static void Hold(string keyName, int frames)
        {
            Hook();
            ButtonControl c = Control(keyName);
            if (c == null)
            {
                throw new ArgumentException("Unknown key: " + keyName);
            }
            s_Held[c] = Math.Max(frames, 0);
        }

        // Sets the mouse position in screen pixels.
        public static void MoveMouse(Vector2 screenPosition)
        {
            Mouse.current.position.value = screenPosition;
        }

        // Scrolls the mouse wheel for the next frame.
        public static void Scroll(Vector2 delta)
        {
            Hook();
            s_Scroll = delta;
            s_ScrollPending = true;
        }

        // Clicks the newest active object of that name (the last in creation order): the click goes, as in Unity, to the nearest object
        // from there up to the root that has click handlers (Button and Toggle are ones), and to each enabled
        // handler on it. A CanvasGroup with blocksRaycasts off on the way up stops the click. Returns whether a
        // handler acted (a Button or Toggle that is not interactable does not count).
        public static bool Click(string objectName)
        {
            Hook();
            GameObject target = FindActive(objectName);
            if (target == null || !ReceivesPointer(target))
            {
                return false;
            }
            PointerEventData data = new PointerEventData
            {
                position = Mouse.current.position.ReadValue(),
                button = PointerEventData.InputButton.Left
            };
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<IPointerClickHandler> handlers = Handlers<IPointerClickHandler>(t.gameObject);
                if (handlers.Count == 0)
                {
                    continue;
                }
                bool clicked = false;
                foreach (IPointerClickHandler h in handlers)
                {
                    bool acts = !(h is Selectable s) || (s.IsActive() && s.IsInteractable());
                    h.OnPointerClick(data);
                    clicked |= acts;
                }
                return clicked;
            }
            return false;
        }

        // Moves the pointer onto the newest active object of that name (null or "" for nowhere): objects of the
        // old hover chain that are not in the new one get OnPointerExit, the new ones OnPointerEnter, as in Unity.
        // Returns whether the object was found.
        public static bool Hover(string objectName)
        {
            Hook();
            List<GameObject> chain = new List<GameObject>();
            GameObject target = string.IsNullOrEmpty(objectName) ? null : FindActive(objectName);
            if (target != null && ReceivesPointer(target))
            {
                for (Transform t = target.transform; t != null; t = t.parent)
                {
                    chain.Add(t.gameObject);
                }
            }
            PointerEventData data = new PointerEventData { position = Mouse.current.position.ReadValue() };
            foreach (GameObject old in s_Hovered)
            {
                if (old != null && !chain.Contains(old))
                {
                    foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(old))
                    {
                        h.OnPointerExit(data);
                    }
                }
            }
            foreach (GameObject go in chain)
            {
                if (!s_Hovered.Contains(go))
                {
                    foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(go))
                    {
                        h.OnPointerEnter(data);
                    }
                }
            }
            s_Hovered.Clear();
            s_Hovered.AddRange(chain);
            return chain.Count > 0;
        }

        // Subscribes the refresh to Engine.BeforeFrame exactly once (again after an Engine.Reset that dropped it).
        private static void Hook()
        {
            Engine.BeforeFrame -= Refresh;
            Engine.BeforeFrame += Refresh;
        }

        private static void Refresh()
        {
            Keyboard k = Keyboard.current;
            foreach (Key key in s_Keys)
            {
                Advance(k[key]);
            }
            Mouse m = Mouse.current;
            Advance(m.leftButton);
            Advance(m.rightButton);
            Advance(m.middleButton);
            m.scroll.value = s_ScrollPending ? s_Scroll : Vector2.zero;
            s_ScrollPending = false;
        }

        private static void Advance(ButtonControl c)
        {
            bool down = false;
            if (s_Held.TryGetValue(c, out int frames) && frames > 0)
            {
                down = true;
                if (frames == 1)
                {
                    s_Held.Remove(c);
                }
                else
                {
                    s_Held[c] = frames - 1;
                }
            }
            c.Advance(down);
        }

        internal static bool TryParseKey(string name, out Key key)
        {
            name = name.Trim();
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                name = "Digit" + name;
            }
            if (int.TryParse(name, out _) || !Enum.TryParse(name, true, out key))
            {
                key = Key.None;
            }
            return key != Key.None && Enum.IsDefined(key);
        }

        internal static ButtonControl MouseButton(string name)
        {
            switch (name.Trim().ToLowerInvariant())
            {
                case "leftbutton":
                    return Mouse.current.leftButton;
                case "rightbutton":
                    return Mouse.current.rightButton;
                case "middlebutton":
                    return Mouse.current.middleButton;
            }
            return null;
        }

        private static ButtonControl Control(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (TryParseKey(name, out Key key))
            {
                return Keyboard.current[key];
            }
            return MouseButton(name);
        }

        // "NAME N" (no object being named so) is the N-th active object of that name in creation order, from 0.
        private static GameObject FindActive(string objectName)
        {
            int space = objectName.LastIndexOf(' ');
            int nth = -1;
            List<GameObject> found = new List<GameObject>();
            foreach (string name in new[] { objectName, space > 0 && int.TryParse(objectName.Substring(space + 1), out nth) ? objectName.Substring(0, space) : null })
            {
                foreach (GameObject go in Engine.GameObjects)
                {
                    if (go != null && go.name == name && go.activeInHierarchy)
                    {
                        found.Add(go);
                    }
                }
                if (found.Count > 0)
                {
                    return name == objectName ? found[found.Count - 1] : nth < found.Count ? found[nth] : null;
                }
            }
            return null;
        }

        private static bool ReceivesPointer(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.isActiveAndEnabled && !g.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(h);
                }
            }
            return list;
        }
    }
}
