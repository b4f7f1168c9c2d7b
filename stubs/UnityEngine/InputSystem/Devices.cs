// Stand-in for the Input System's Key, Keyboard, Mouse and their controls (Unity Input System): state comes from InputFeed, refreshed at Engine.BeforeFrame.
using System;
using UnityEngine;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None,
        Space,
        Enter,
        Tab,
        Backquote,
        Quote,
        Semicolon,
        Comma,
        Period,
        Slash,
        Backslash,
        LeftBracket,
        RightBracket,
        Minus,
        Equals,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
        Digit1,
        Digit2,
        Digit3,
        Digit4,
        Digit5,
        Digit6,
        Digit7,
        Digit8,
        Digit9,
        Digit0,
        LeftShift,
        RightShift,
        LeftAlt,
        RightAlt,
        LeftCtrl,
        RightCtrl,
        LeftMeta,
        RightMeta,
        ContextMenu,
        Escape,
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        Backspace,
        PageDown,
        PageUp,
        Home,
        End,
        Insert,
        Delete,
        CapsLock,
        NumLock,
        PrintScreen,
        ScrollLock,
        Pause,
        NumpadEnter,
        NumpadDivide,
        NumpadMultiply,
        NumpadPlus,
        NumpadMinus,
        NumpadPeriod,
        NumpadEquals,
        Numpad0,
        Numpad1,
        Numpad2,
        Numpad3,
        Numpad4,
        Numpad5,
        Numpad6,
        Numpad7,
        Numpad8,
        Numpad9,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12
    }

    public class Keyboard
    {
        private static readonly Keyboard s_Current = new Keyboard();

        private readonly KeyControl[] m_Keys;

        private Keyboard()
        {
            Key[] all = (Key[])Enum.GetValues(typeof(Key));
            m_Keys = new KeyControl[all.Length];
            foreach (Key k in all)
            {
                m_Keys[(int)k] = new KeyControl(k);
            }
        }

        /// <summary>
        /// Never null in this stub, unlike Unity's Keyboard.current, which is null while no
        /// keyboard is present.
        /// </summary>
        public static Keyboard current
        {
            get { return s_Current; }
        }

        public KeyControl this[Key key]
        {
            get { return m_Keys[(int)key]; }
        }
    }

    public class Mouse
    {
        private static readonly Mouse s_Current = new Mouse();

        /// <summary>
        /// Never null in this stub, unlike Unity's Mouse.current, which is null while no mouse is
        /// present.
        /// </summary>
        public static Mouse current
        {
            get { return s_Current; }
        }

        public Vector2Control position { get; } = new Vector2Control();
        public Vector2Control scroll { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
        public ButtonControl middleButton { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// State is a pair of booleans advanced once per frame, so there is no analog value or press
    /// point as in Unity's ButtonControl.
    /// </summary>
    public class ButtonControl
    {
        internal bool current;
        internal bool previous;

        public bool isPressed
        {
            get { return current; }
        }

        public bool wasPressedThisFrame
        {
            get { return current && !previous; }
        }

        public bool wasReleasedThisFrame
        {
            get { return !current && previous; }
        }

        internal void Advance(bool down)
        {
            previous = current;
            current = down;
        }
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(Key key)
        {
            keyCode = key;
        }

        public Key keyCode { get; }
    }

    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue()
        {
            return value;
        }
    }
}
