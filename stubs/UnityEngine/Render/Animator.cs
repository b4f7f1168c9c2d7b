// Stand-in for UnityEngine's Animator, AnimatorStateInfo, RuntimeAnimatorController, AnimationClip and StateMachineBehaviour (Unity engine): states and parameters kept, state time advanced with scaled time, no poses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9,
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int fullPath;
        internal int shortName;
        internal int tag;
        internal float normalized;
        internal float lengthValue;
        internal bool looping;

        public int fullPathHash => fullPath;
        public int shortNameHash => shortName;
        public int nameHash => fullPath;
        /// <summary>
        /// This stub never sets a tag, so tagHash is always 0 and IsTag always false. Unity instead
        /// gives the tag set on the state.
        /// </summary>
        public int tagHash => tag;
        public float normalizedTime => normalized;
        public float length => lengthValue;
        /// <summary>
        /// Fixed at 1 in this stub, whereas Unity reports the state's own speed and speed
        /// multiplier. The animator's speed still scales state time, through Advance.
        /// </summary>
        public float speed => 1f;
        public float speedMultiplier => 1f;
        public bool loop => looping;

        // Matches the state's short name or its "Layer.State" path.
        public bool IsName(string name)
        {
            if (fullPath == 0 && shortName == 0)
            {
                return false;
            }
            int hash = Animator.StringToHash(name);
            return hash == fullPath || hash == shortName;
        }

        public bool IsTag(string tag) => this.tag != 0 && Animator.StringToHash(tag) == this.tag;
    }

    public class AnimationClip : Object
    {
        // Unity computes these from the clip's curves; here the host gives them.
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] clips = new AnimationClip[0];
        private readonly List<KeyValuePair<int, StateMachineBehaviour>> behaviours = new List<KeyValuePair<int, StateMachineBehaviour>>();

        // Stand-in additions for the host, which has no controller assets: the clips (a state uses
        // the clip of its own name), the state entered when the animator starts, and the
        // behaviours attached to states.
        public AnimationClip[] animationClips
        {
            get => (AnimationClip[])clips.Clone();
            set => clips = value != null ? (AnimationClip[])value.Clone() : new AnimationClip[0];
        }

        public string defaultState;

        public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            behaviours.Add(new KeyValuePair<int, StateMachineBehaviour>(Animator.StringToHash(stateName), behaviour));
        }

        internal AnimationClip FindClip(string stateName)
        {
            if (stateName == null)
            {
                return null;
            }
            foreach (var clip in clips)
            {
                if (clip != null && clip.name == stateName)
                {
                    return clip;
                }
            }
            return null;
        }

        internal IEnumerable<StateMachineBehaviour> BehavioursOf(int shortNameHash)
        {
            foreach (var pair in behaviours.ToArray())
            {
                if (pair.Key == shortNameHash && pair.Value != null)
                {
                    yield return pair.Value;
                }
            }
        }

        internal IEnumerable<StateMachineBehaviour> AllBehaviours()
        {
            foreach (var pair in behaviours.ToArray())
            {
                if (pair.Value != null)
                {
                    yield return pair.Value;
                }
            }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        /// <summary>
        /// This stub only ever calls OnStateEnter, OnStateExit and OnStateUpdate. OnStateMove and
        /// OnStateIK are never invoked, unlike Unity, which calls them after the animator's
        /// root-motion and IK passes.
        /// </summary>
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour, IEngineTicked
    {
        private struct Param
        {
            public AnimatorControllerParameterType type;
            public float f;
            public int i;
            public bool b;
        }

        private sealed class LayerState
        {
            public string name;
            public int shortHash;
            public int fullHash;
            public AnimationClip clip;
            public float time;
            public Playables.PlayableCore playable;
        }

        // Runtime data sits in a holder that knows its animator, so a clone made field by field
        // gets its own copy on first use.
        private sealed class State
        {
            public Animator owner;
            public Dictionary<int, Param> parameters = new Dictionary<int, Param>();
            public Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
            public Dictionary<int, float> layerWeights = new Dictionary<int, float>();
            public double lastTime = double.NaN;
            public bool wasLive;
            public bool started;

            public State CopyFor(Animator animator)
            {
                var copy = new State
                {
                    owner = animator,
                    parameters = new Dictionary<int, Param>(parameters),
                    layerWeights = new Dictionary<int, float>(layerWeights),
                };
                foreach (var pair in layers)
                {
                    var l = pair.Value;
                    copy.layers[pair.Key] = new LayerState { name = l.name, shortHash = l.shortHash, fullHash = l.fullHash, clip = l.clip, time = l.time };
                }
                return copy;
            }
        }

        private State state;
        private float speedValue = 1f;
        private RuntimeAnimatorController controller;

        public bool keepAnimatorStateOnDisable { get; set; }

        private State S
        {
            get
            {
                if (state == null)
                {
                    state = new State { owner = this };
                }
                else if (state.owner != (object)this)
                {
                    state = state.CopyFor(this);
                }
                return state;
            }
        }

        public static int StringToHash(string name) => NameIds.HashAndRemember(name);

        public float speed
        {
            get => speedValue;
            set
            {
                Sync();
                speedValue = value;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                Sync();
                controller = value;
                S.layers.Clear();
                S.started = false;
                Sync();
            }
        }

        /// <summary>
        /// Fixed values in this stub. In Unity, isInitialized is false until the animator has been
        /// set up, and hasBoundPlayables is true while a playable graph is bound. Here it stays
        /// false even after PlayClip.
        /// </summary>
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        /// <summary>
        /// Unity gives the controller's layer count. Here it counts the layers that have entered a
        /// state, with a minimum of 1.
        /// </summary>
        public int layerCount => Math.Max(1, S.layers.Count);

        /// <summary>
        /// Unity lists the controller's declared parameters with their defaults. Here only ids set
        /// so far appear, and their current values fill the default fields. The name comes from
        /// NameIds, or the id as text when the hash is unknown.
        /// </summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var result = new List<AnimatorControllerParameter>();
                foreach (var pair in S.parameters)
                {
                    var p = pair.Value;
                    result.Add(new AnimatorControllerParameter
                    {
                        name = NameIds.NameOfHash(pair.Key) ?? pair.Key.ToString(),
                        type = p.type,
                        defaultFloat = p.f,
                        defaultInt = p.i,
                        defaultBool = p.b,
                    });
                }
                return result.ToArray();
            }
        }

        public int parameterCount => S.parameters.Count;

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => SetParam(id, AnimatorControllerParameterType.Bool, value ? 1f : 0f, value ? 1 : 0, value);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => S.parameters.TryGetValue(id, out var p) && p.b;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => SetParam(id, AnimatorControllerParameterType.Float, value, (int)value, value != 0f);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => S.parameters.TryGetValue(id, out var p) ? p.f : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => SetParam(id, AnimatorControllerParameterType.Int, value, value, value != 0);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => S.parameters.TryGetValue(id, out var p) ? p.i : 0;

        // With no transitions here, a trigger stays set until ResetTrigger.
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => SetParam(id, AnimatorControllerParameterType.Trigger, 1f, 1, true);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => SetParam(id, AnimatorControllerParameterType.Trigger, 0f, 0, false);

        /// <summary>
        /// Any id is stored with the setter's type, so setting an undeclared parameter creates it
        /// and reading one gives false, 0 or 0f. Unity instead ignores unknown names with a
        /// warning.
        /// </summary>
        private void SetParam(int id, AnimatorControllerParameterType type, float f, int i, bool b)
        {
            S.parameters[id] = new Param { type = type, f = f, i = i, b = b };
        }

        public void SetLayerWeight(int layerIndex, float weight) => S.layerWeights[layerIndex] = weight;

        public float GetLayerWeight(int layerIndex)
        {
            return S.layerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        /// <summary>
        /// Layers after 0 get made-up names here, and these names also go into the full-path hash.
        /// Unity returns the layer name given in the controller.
        /// </summary>
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Sync();
            // A layer of -1 always means layer 0 here. Unity instead plays the first state with
            // that name or hash on any layer.
            EnterState(layer < 0 ? 0 : layer, stateName, StringToHash(stateName ?? ""), normalizedTime, null, null);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Sync();
            EnterState(layer < 0 ? 0 : layer, NameIds.NameOfHash(stateNameHash), stateNameHash, normalizedTime, null, null);
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            var clip = controller != null ? controller.FindClip(stateName) : null;
            Play(stateName, layer, float.IsNegativeInfinity(fixedTime) || clip == null || clip.length <= 0f ? fixedTime : fixedTime / clip.length);
        }

        // There are no transitions to blend: a cross-fade switches state at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            PlayInFixedTime(stateName, layer, fixedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            S.layers.TryGetValue(layerIndex, out var layer);
            return InfoOf(layer);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        public bool IsInTransition(int layerIndex) => false;

        /// <summary>
        /// This stub ignores layerIndex and answers from the clip names and defaultState. Unity
        /// looks the state up in the given layer of the controller.
        /// </summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return controller != null && (controller.FindClip(NameIds.NameOfHash(stateID)) != null || Animator.StringToHash(controller.defaultState ?? "") == stateID);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var result = new List<T>();
            if (controller != null)
            {
                foreach (var b in controller.AllBehaviours())
                {
                    if (b is T t)
                    {
                        result.Add(t);
                    }
                }
            }
            return result.ToArray();
        }

        // Puts every layer back to its default state and clears the parameters.
        public void Rebind()
        {
            Sync();
            S.parameters.Clear();
            S.layers.Clear();
            S.started = false;
            Sync();
        }

        // Advances the animator by deltaTime (times speed) now, as Unity's manual update does.
        public void Update(float deltaTime)
        {
            Sync();
            Advance(deltaTime * speedValue);
        }

        // Stand-in hook for AnimationPlayableUtilities.PlayClip: the clip becomes layer 0's state.
        internal void PlayClip(AnimationClip clip, Playables.PlayableCore playable)
        {
            Sync();
            string stateName = clip != null ? clip.name : "";
            EnterState(0, stateName, StringToHash(stateName), 0f, clip, playable);
        }

        private bool IsLive => this != null && enabled && gameObject != null && gameObject.activeInHierarchy;

        // Brings the state time up to the frame's scaled time (not the fixed-step clock) and notices being switched on and off.
        private void Sync()
        {
            var s = S;
            RenderTicker.Add(this);
            double now = Time.timeD;
            if (double.IsNaN(s.lastTime) || now < s.lastTime)
            {
                s.lastTime = now;
            }
            float dt = (float)(now - s.lastTime);
            s.lastTime = now;
            bool live = IsLive;
            if (live && !s.wasLive)
            {
                s.wasLive = true;
                if (!s.started || !keepAnimatorStateOnDisable)
                {
                    s.started = true;
                    s.layers.Clear();
                    if (controller != null && !string.IsNullOrEmpty(controller.defaultState))
                    {
                        EnterState(0, controller.defaultState, StringToHash(controller.defaultState), 0f, null, null);
                    }
                }
                return;
            }
            if (!live)
            {
                s.wasLive = false;
                return;
            }
            if (dt > 0f)
            {
                Advance(dt * speedValue);
            }
        }

        private void Advance(float dt)
        {
            foreach (var layer in S.layers.Values)
            {
                float scale = layer.playable != null && layer.playable.valid ? (float)layer.playable.speed : 1f;
                layer.time += dt * scale;
            }
        }

        private void EnterState(int layerIndex, string name, int shortHash, float normalizedTime, AnimationClip clip, Playables.PlayableCore playable)
        {
            var s = S;
            s.layers.TryGetValue(layerIndex, out var old);
            if (old != null && old.shortHash == shortHash && float.IsNegativeInfinity(normalizedTime) && playable == null)
            {
                return;
            }
            if (clip == null && controller != null)
            {
                clip = controller.FindClip(name);
            }
            string path = GetLayerName(layerIndex) + "." + (name ?? "");
            var next = new LayerState
            {
                name = name,
                shortHash = shortHash,
                fullHash = name != null ? StringToHash(path) : shortHash,
                clip = clip,
                playable = playable,
            };
            float length = clip != null ? clip.length : 0f;
            next.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * length;
            if (old != null)
            {
                Notify(old, layerIndex, (b, info) => b.OnStateExit(this, info, layerIndex));
            }
            s.layers[layerIndex] = next;
            Notify(next, layerIndex, (b, info) => b.OnStateEnter(this, info, layerIndex));
        }

        private void Notify(LayerState layer, int layerIndex, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (controller == null)
            {
                return;
            }
            foreach (var b in controller.BehavioursOf(layer.shortHash))
            {
                try
                {
                    call(b, InfoOf(layer));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // A state with no clip (or a clip of no length) has ended as soon as it starts.
        private static AnimatorStateInfo InfoOf(LayerState layer)
        {
            if (layer == null)
            {
                return new AnimatorStateInfo { normalized = 1f };
            }
            float length = layer.clip != null ? layer.clip.length : 0f;
            return new AnimatorStateInfo
            {
                fullPath = layer.fullHash,
                shortName = layer.shortHash,
                normalized = length > 0f ? layer.time / length : 1f,
                lengthValue = length,
                looping = layer.clip != null && layer.clip.isLooping,
            };
        }

        void IEngineTicked.EngineTick()
        {
            Sync();
            if (!IsLive || controller == null)
            {
                return;
            }
            foreach (var pair in new List<KeyValuePair<int, LayerState>>(S.layers))
            {
                int layerIndex = pair.Key;
                Notify(pair.Value, layerIndex, (b, info) => b.OnStateUpdate(this, info, layerIndex));
            }
        }

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            RenderTicker.Add(this);
        }

        internal override void OnEngineDestroy()
        {
            RenderTicker.Remove(this);
            base.OnEngineDestroy();
        }
    }
}
