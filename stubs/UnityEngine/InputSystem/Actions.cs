// Stand-in for the Input System's actions (Unity Input System): InputActionAsset read from the game's actions file, maps, actions, bindings with overrides, InputActionReference and PlayerInput.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public struct InputBinding
    {
        public string id;
        public string name;
        public string path;
        public string overridePath;
        public string action;
        public bool isComposite;
        public bool isPartOfComposite;

        public string effectivePath
        {
            get { return string.IsNullOrEmpty(overridePath) ? path : overridePath; }
        }
    }

    public class InputAction
    {
        private readonly InputBinding[] m_Bindings;

        internal InputAction(InputActionMap map, string name, InputActionType type, InputBinding[] bindings)
        {
            actionMap = map;
            this.name = name;
            this.type = type;
            m_Bindings = bindings;
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; }
        public bool enabled { get; private set; }

        public IReadOnlyList<InputBinding> bindings
        {
            get { return m_Bindings; }
        }

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }

        /// <summary>
        /// Only float and Vector2 can be read here. Every action is built from button states of 0
        /// or 1, so values are never analog. Reading a float from a two-axis composite returns just
        /// its x, where Unity throws for the mismatched value type.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            Vector2 v = enabled ? Evaluate(false) : Vector2.zero;
            if (typeof(TValue) == typeof(float))
            {
                return (TValue)(object)v.x;
            }
            if (typeof(TValue) == typeof(Vector2))
            {
                return (TValue)(object)v;
            }
            throw new InvalidOperationException("Cannot read value of type " + typeof(TValue).Name + " from action '" + name + "'");
        }

        // Buttons fire on the frame their actuation crosses the press point; value actions on each change to a non-zero value.
        public bool triggered
        {
            get
            {
                if (!enabled)
                {
                    return false;
                }
                Vector2 now = Evaluate(false);
                Vector2 before = Evaluate(true);
                if (type == InputActionType.Value)
                {
                    return now != before && now != Vector2.zero;
                }
                return now.magnitude >= 0.5f && before.magnitude < 0.5f;
            }
        }

        public bool WasPressedThisFrame()
        {
            return enabled && Evaluate(false).magnitude >= 0.5f && Evaluate(true).magnitude < 0.5f;
        }

        public bool WasReleasedThisFrame()
        {
            return enabled && Evaluate(false).magnitude < 0.5f && Evaluate(true).magnitude >= 0.5f;
        }

        public bool IsPressed()
        {
            return enabled && Evaluate(false).magnitude >= 0.5f;
        }

        /// <summary>
        /// Keys show their Key enum name with a leading "Digit" dropped, and composite parts are
        /// joined with "/" in file order. Unity uses the layout's display names and each
        /// composite's format string.
        /// </summary>
        public string GetBindingDisplayString()
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < m_Bindings.Length; i++)
            {
                if (m_Bindings[i].isPartOfComposite)
                {
                    continue;
                }
                if (!m_Bindings[i].isComposite)
                {
                    parts.Add(InputControlPath.ToDisplay(m_Bindings[i].effectivePath));
                    continue;
                }
                List<string> inner = new List<string>();
                for (int j = i + 1; j < m_Bindings.Length && m_Bindings[j].isPartOfComposite; j++)
                {
                    inner.Add(InputControlPath.ToDisplay(m_Bindings[j].effectivePath));
                }
                parts.Add(string.Join("/", inner));
            }
            return string.Join(" | ", parts);
        }

        /// <summary>
        /// An out-of-range index surfaces here as the array's IndexOutOfRangeException, whereas
        /// Unity checks the index and throws ArgumentOutOfRangeException.
        /// </summary>
        public void ApplyBindingOverride(int bindingIndex, string path)
        {
            m_Bindings[bindingIndex].overridePath = path;
        }

        public void RemoveAllBindingOverrides()
        {
            for (int i = 0; i < m_Bindings.Length; i++)
            {
                m_Bindings[i].overridePath = null;
            }
        }

        internal bool SetOverrideById(string id, string path)
        {
            for (int i = 0; i < m_Bindings.Length; i++)
            {
                if (m_Bindings[i].id == id)
                {
                    m_Bindings[i].overridePath = path;
                    return true;
                }
            }
            return false;
        }

        // The binding with the largest actuation wins, as in the Input System's conflict resolution.
        private Vector2 Evaluate(bool previousFrame)
        {
            Vector2 best = Vector2.zero;
            for (int i = 0; i < m_Bindings.Length; i++)
            {
                InputBinding b = m_Bindings[i];
                if (b.isPartOfComposite)
                {
                    continue;
                }
                Vector2 v;
                if (b.isComposite)
                {
                    float up = 0, down = 0, left = 0, right = 0;
                    for (int j = i + 1; j < m_Bindings.Length && m_Bindings[j].isPartOfComposite; j++)
                    {
                        float p = Read(m_Bindings[j].effectivePath, previousFrame);
                        switch ((m_Bindings[j].name ?? "").ToLowerInvariant())
                        {
                            case "negative":
                            case "left":
                                left = Mathf.Max(left, p);
                                break;
                            case "positive":
                            case "right":
                                right = Mathf.Max(right, p);
                                break;
                            case "up":
                                up = Mathf.Max(up, p);
                                break;
                            case "down":
                                down = Mathf.Max(down, p);
                                break;
                        }
                    }
                    v = new Vector2(right - left, up - down);
                }
                else
                {
                    v = new Vector2(Read(b.effectivePath, previousFrame), 0);
                }
                if (v.sqrMagnitude > best.sqrMagnitude)
                {
                    best = v;
                }
            }
            return best;
        }

        private static float Read(string path, bool previousFrame)
        {
            ButtonControl c = InputControlPath.Resolve(path);
            if (c == null)
            {
                return 0;
            }
            return (previousFrame ? c.previous : c.current) ? 1f : 0f;
        }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        internal InputActionMap(InputActionAsset asset, string name)
        {
            this.asset = asset;
            this.name = name;
        }

        public string name { get; }
        public InputActionAsset asset { get; }

        public IReadOnlyList<InputAction> actions
        {
            get { return m_Actions; }
        }

        public bool enabled
        {
            get { return m_Actions.Exists(a => a.enabled); }
        }

        internal void Add(InputAction action)
        {
            m_Actions.Add(action);
        }

        /// <summary>
        /// Matches action names only, case-insensitively, while Unity's FindAction also accepts
        /// action ids.
        /// </summary>
        public InputAction FindAction(string actionName, bool throwIfNotFound = false)
        {
            InputAction a = m_Actions.Find(x => string.Equals(x.name, actionName, StringComparison.OrdinalIgnoreCase));
            if (a == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionName + "' in map '" + name + "'");
            }
            return a;
        }

        public InputAction this[string actionName]
        {
            get
            {
                InputAction a = FindAction(actionName);
                if (a == null)
                {
                    throw new KeyNotFoundException("Cannot find action '" + actionName + "' in map '" + name + "'");
                }
                return a;
            }
        }

        public void Enable()
        {
            foreach (InputAction a in m_Actions)
            {
                a.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction a in m_Actions)
            {
                a.Disable();
            }
        }

        public void RemoveAllBindingOverrides()
        {
            foreach (InputAction a in m_Actions)
            {
                a.RemoveAllBindingOverrides();
            }
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps
        {
            get { return m_Maps; }
        }

        // Reads the stand-in's actions file: { "name", "maps": [ { "name", "actions": [ { "name", "type",
        // "bindings": [ { "path" } or { "composite": "1DAxis", "parts": { "negative": path, "positive": path } } ] } ] } ] }.
        public static InputActionAsset FromJson(string json)
        {
            JObject root = JObject.Parse(json);
            InputActionAsset asset = new InputActionAsset();
            asset.name = (string)root["name"] ?? "InputActions";
            foreach (JObject m in (JArray)root["maps"] ?? new JArray())
            {
                InputActionMap map = new InputActionMap(asset, (string)m["name"]);
                foreach (JObject a in (JArray)m["actions"] ?? new JArray())
                {
                    string actionName = (string)a["name"];
                    InputActionType type = Enum.Parse<InputActionType>((string)a["type"] ?? "Button", true);
                    List<InputBinding> bindings = new List<InputBinding>();
                    foreach (JObject b in (JArray)a["bindings"] ?? new JArray())
                    {
                        string composite = (string)b["composite"];
                        if (composite == null)
                        {
                            bindings.Add(new InputBinding { path = (string)b["path"] });
                            continue;
                        }
                        bindings.Add(new InputBinding { name = composite, path = composite, isComposite = true });
                        foreach (JProperty part in ((JObject)b["parts"]).Properties())
                        {
                            bindings.Add(new InputBinding { name = part.Name, path = (string)part.Value, isPartOfComposite = true });
                        }
                    }
                    InputBinding[] array = bindings.ToArray();
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i].action = actionName;
                        // Ids are positional strings such as "Map/Action/2" rather than Unity's
                        // GUIDs. A saved override therefore attaches to whichever binding sits at
                        // that index when it is loaded again.
                        array[i].id = map.name + "/" + actionName + "/" + i;
                    }
                    map.Add(new InputAction(map, actionName, type, array));
                }
                asset.m_Maps.Add(map);
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap m = m_Maps.Find(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (m == null && throwIfNotFound)
            {
                throw new ArgumentException("No action map '" + nameOrId + "' in '" + name + "'");
            }
            return m;
        }

        // Accepts "Action" or "Map/Action".
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
            {
                InputActionMap map = FindActionMap(actionNameOrId.Substring(0, slash));
                found = map?.FindAction(actionNameOrId.Substring(slash + 1));
            }
            else
            {
                foreach (InputActionMap map in m_Maps)
                {
                    found = map.FindAction(actionNameOrId);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in '" + name + "'");
            }
            return found;
        }

        public InputAction this[string actionNameOrId]
        {
            get
            {
                InputAction a = FindAction(actionNameOrId);
                if (a == null)
                {
                    throw new KeyNotFoundException("Cannot find action '" + actionNameOrId + "' in '" + name + "'");
                }
                return a;
            }
        }

        public void Enable()
        {
            foreach (InputActionMap m in m_Maps)
            {
                m.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputActionMap m in m_Maps)
            {
                m.Disable();
            }
        }

        public void RemoveAllBindingOverrides()
        {
            foreach (InputActionMap m in m_Maps)
            {
                m.RemoveAllBindingOverrides();
            }
        }

        // Same shape as the Input System's: {"bindings":[{"action":"Map/Action","id":"...","path":"<Keyboard>/k"}]}.
        public string SaveBindingOverridesAsJson()
        {
            JArray list = new JArray();
            foreach (InputActionMap m in m_Maps)
            {
                foreach (InputAction a in m.actions)
                {
                    foreach (InputBinding b in a.bindings)
                    {
                        if (!string.IsNullOrEmpty(b.overridePath))
                        {
                            list.Add(new JObject
                            {
                                ["action"] = m.name + "/" + a.name,
                                ["id"] = b.id,
                                ["path"] = b.overridePath
                            });
                        }
                    }
                }
            }
            return new JObject { ["bindings"] = list }.ToString(Newtonsoft.Json.Formatting.None);
        }

        public void LoadBindingOverridesFromJson(string json, bool removeExisting = true)
        {
            if (removeExisting)
            {
                RemoveAllBindingOverrides();
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JObject root = JObject.Parse(json);
            foreach (JObject entry in (JArray)root["bindings"] ?? new JArray())
            {
                InputAction a = FindAction((string)entry["action"] ?? "");
                a?.SetOverrideById((string)entry["id"], (string)entry["path"]);
            }
        }
    }

    public class InputActionReference : ScriptableObject
    {
        [SerializeField] private InputAction m_Action;

        public InputAction action
        {
            get { return m_Action; }
        }

        public void Set(InputAction action)
        {
            m_Action = action;
            name = action == null ? "" : action.actionMap.name + "/" + action.name;
        }

        /// <summary>
        /// Create(null) returns a reference with an empty name here, whereas Unity's Create returns
        /// null for a null action.
        /// </summary>
        public static InputActionReference Create(InputAction action)
        {
            InputActionReference r = new InputActionReference();
            r.Set(action);
            return r;
        }

        public static implicit operator InputAction(InputActionReference reference)
        {
            return reference?.action;
        }
    }

    // Turns on its default map (or the first one) while it is enabled, as PlayerInput does with its actions.
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultActionMap;
        [NonSerialized] private InputActionMap m_CurrentActionMap;

        public InputActionAsset actions
        {
            get { return m_Actions; }
            set
            {
                m_CurrentActionMap?.Disable();
                m_CurrentActionMap = null;
                m_Actions = value;
                if (enabled && gameObject.activeInHierarchy)
                {
                    Activate();
                }
            }
        }

        public string defaultActionMap
        {
            get { return m_DefaultActionMap; }
            set { m_DefaultActionMap = value; }
        }

        public InputActionMap currentActionMap
        {
            get { return m_CurrentActionMap; }
        }

        private void OnEnable()
        {
            Activate();
        }

        private void OnDisable()
        {
            m_CurrentActionMap?.Disable();
        }

        /// <summary>
        /// Only enables one map: no action messages or events are sent and no devices are paired,
        /// unlike Unity's PlayerInput. A default map name that matches no map throws
        /// ArgumentException here.
        /// </summary>
        private void Activate()
        {
            if (m_Actions == null || m_Actions.actionMaps.Count == 0)
            {
                return;
            }
            m_CurrentActionMap = string.IsNullOrEmpty(m_DefaultActionMap)
                ? m_Actions.actionMaps[0]
                : m_Actions.FindActionMap(m_DefaultActionMap, true);
            m_CurrentActionMap.Enable();
        }
    }

    // Maps binding paths such as "<Keyboard>/space", "<Keyboard>/1" or "<Mouse>/leftButton" to controls.
    internal static class InputControlPath
    {
        private static readonly Dictionary<string, ButtonControl> s_Cache = new Dictionary<string, ButtonControl>();

        /// <summary>
        /// Only keyboard keys and mouse buttons resolve here. Paths for other devices, or without a
        /// "&lt;Device&gt;/" prefix, give null and so read as 0, while Unity resolves controls of
        /// any layout.
        /// </summary>
        internal static ButtonControl Resolve(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (s_Cache.TryGetValue(path, out ButtonControl cached))
            {
                return cached;
            }
            ButtonControl c = null;
            int slash = path.IndexOf('/');
            string device = slash < 0 ? "" : path.Substring(0, slash).Trim('<', '>');
            string control = slash < 0 ? path : path.Substring(slash + 1);
            if (device.Equals("Keyboard", StringComparison.OrdinalIgnoreCase))
            {
                if (InputFeed.TryParseKey(control, out Key key))
                {
                    c = Keyboard.current[key];
                }
            }
            else if (device.Equals("Mouse", StringComparison.OrdinalIgnoreCase))
            {
                c = InputFeed.MouseButton(control);
            }
            s_Cache[path] = c;
            return c;
        }

        internal static string ToDisplay(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            string control = path.Substring(path.IndexOf('/') + 1);
            if (path.StartsWith("<Keyboard>", StringComparison.OrdinalIgnoreCase) && InputFeed.TryParseKey(control, out Key key))
            {
                string n = key.ToString();
                return n.StartsWith("Digit") ? n.Substring(5) : n;
            }
            switch (control.ToLowerInvariant())
            {
                case "leftbutton":
                    return "LMB";
                case "rightbutton":
                    return "RMB";
                case "middlebutton":
                    return "MMB";
            }
            return control;
        }
    }
}
