// Stand-in for UnityEngine's ParticleSystem and its modules (Unity engine): play state, cycle time, emission and particle counts simulated on scaled time, no drawing or particle physics.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3,
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3,
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4,
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    // Particles are not simulated as bodies, so there are never collision events.
    public static class ParticlePhysicsExtensions
    {
        public static int GetSafeCollisionEventSize(this ParticleSystem ps) => 0;

        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }

    // A system plays for main.duration of scaled time (times simulationSpeed), emitting
    // rateOverTime per second and its bursts; a non-looping system then stops (isPlaying false) and
    // runs its stop action. Each particle lives for its start lifetime, which particleCount follows.
    public sealed class ParticleSystem : Component, IEngineTicked
    {
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode modeValue;
            private float min;
            private float max;

            public MinMaxCurve(float constant)
            {
                modeValue = ParticleSystemCurveMode.Constant;
                min = 0f;
                max = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                modeValue = ParticleSystemCurveMode.TwoConstants;
                this.min = min;
                this.max = max;
            }

            public ParticleSystemCurveMode mode
            {
                get => modeValue;
                set => modeValue = value;
            }

            public float constant
            {
                get => max;
                set => max = value;
            }

            public float constantMin
            {
                get => min;
                set => min = value;
            }

            public float constantMax
            {
                get => max;
                set => max = value;
            }

            public float Evaluate(float time, float lerpFactor = 1f)
            {
                // Curve and TwoCurves modes fall through to the constant here because this stub
                // keeps no curves, whereas Unity evaluates the curve at the given time in those
                // modes.
                return modeValue == ParticleSystemCurveMode.TwoConstants ? min + (max - min) * lerpFactor : max;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            internal float Sample(System.Random random)
            {
                return modeValue == ParticleSystemCurveMode.TwoConstants ? min + (max - min) * (float)random.NextDouble() : max;
            }

            internal float Average => modeValue == ParticleSystemCurveMode.TwoConstants ? (min + max) * 0.5f : max;
        }

        public struct MinMaxGradient
        {
            private ParticleSystemGradientMode modeValue;
            private Color min;
            private Color max;

            public MinMaxGradient(Color color)
            {
                modeValue = ParticleSystemGradientMode.Color;
                min = Color.black;
                max = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                modeValue = ParticleSystemGradientMode.TwoColors;
                this.min = min;
                this.max = max;
            }

            public ParticleSystemGradientMode mode
            {
                get => modeValue;
                set => modeValue = value;
            }

            public Color color
            {
                get => max;
                set => max = value;
            }

            public Color colorMin
            {
                get => min;
                set => min = value;
            }

            public Color colorMax
            {
                get => max;
                set => max = value;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Burst
        {
            private float timeValue;
            private MinMaxCurve countValue;
            private int repeatCount;      // cycleCount - 1, so that a default burst fires once
            private float repeatIntervalValue;
            private float invProbability; // 1 - probability, so that a default burst always fires

            public Burst(float time, short count) : this(time, new MinMaxCurve(count))
            {
            }

            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount))
            {
            }

            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval)
                : this(time, new MinMaxCurve(minCount, maxCount))
            {
                repeatCount = cycleCount - 1;
                repeatIntervalValue = repeatInterval;
            }

            public Burst(float time, MinMaxCurve count)
            {
                timeValue = time;
                countValue = count;
                repeatCount = 0;
                repeatIntervalValue = 0f;
                invProbability = 0f;
            }

            public float time
            {
                get => timeValue;
                set => timeValue = value;
            }

            public MinMaxCurve count
            {
                get => countValue;
                set => countValue = value;
            }

            public short minCount
            {
                get => (short)countValue.constantMin;
                set
                {
                    countValue.mode = ParticleSystemCurveMode.TwoConstants;
                    countValue.constantMin = value;
                }
            }

            public short maxCount
            {
                get => (short)countValue.constantMax;
                set
                {
                    countValue.mode = ParticleSystemCurveMode.TwoConstants;
                    countValue.constantMax = value;
                }
            }

            // 0 repeats for ever.
            public int cycleCount
            {
                get => repeatCount + 1;
                set => repeatCount = value - 1;
            }

            public float repeatInterval
            {
                get => repeatIntervalValue;
                set => repeatIntervalValue = value;
            }

            public float probability
            {
                get => 1f - invProbability;
                set => invProbability = 1f - value;
            }
        }

        public struct EmitParams
        {
            private Vector3 positionValue;
            private Color32 colorValue;
            private float lifetimeValue;

            internal bool positionSet;
            internal bool colorSet;
            internal bool lifetimeSet;

            public Vector3 position
            {
                get => positionValue;
                set
                {
                    positionValue = value;
                    positionSet = true;
                }
            }

            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public Vector3 rotation3D { get; set; }
            public bool applyShapeToPosition { get; set; }

            public Color32 startColor
            {
                get => colorValue;
                set
                {
                    colorValue = value;
                    colorSet = true;
                }
            }

            public float startLifetime
            {
                get => lifetimeValue;
                set
                {
                    lifetimeValue = value;
                    lifetimeSet = true;
                }
            }

            public void ResetPosition() => positionSet = false;
            public void ResetStartColor() => colorSet = false;
            public void ResetStartLifetime() => lifetimeSet = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get => system.S.duration;
                set => system.S.duration = Math.Max(0.05f, value);
            }

            public bool loop
            {
                get => system.S.loop;
                set => system.S.loop = value;
            }

            public bool playOnAwake
            {
                get => system.S.playOnAwake;
                set => system.S.playOnAwake = value;
            }

            public MinMaxCurve startLifetime
            {
                get => system.S.startLifetime;
                set => system.S.startLifetime = value;
            }

            public float startLifetimeMultiplier
            {
                get => system.S.startLifetime.constant;
                set => system.S.startLifetime.constant = value;
            }

            public MinMaxCurve startSpeed
            {
                get => system.S.startSpeed;
                set => system.S.startSpeed = value;
            }

            public MinMaxCurve startSize
            {
                get => system.S.startSize;
                set => system.S.startSize = value;
            }

            public MinMaxCurve startRotation
            {
                get => system.S.startRotation;
                set => system.S.startRotation = value;
            }

            public MinMaxCurve gravityModifier
            {
                get => system.S.gravityModifier;
                set => system.S.gravityModifier = value;
            }

            public MinMaxGradient startColor
            {
                get => system.S.startColor;
                set => system.S.startColor = value;
            }

            public float simulationSpeed
            {
                get => system.S.simulationSpeed;
                set
                {
                    system.Sync();
                    system.S.simulationSpeed = value;
                }
            }

            public bool useUnscaledTime
            {
                get => system.S.useUnscaledTime;
                set
                {
                    system.Sync();
                    system.S.useUnscaledTime = value;
                    system.S.lastTime = double.NaN;
                }
            }

            public int maxParticles
            {
                get => system.S.maxParticles;
                set => system.S.maxParticles = Math.Max(0, value);
            }

            public ParticleSystemStopAction stopAction
            {
                get => system.S.stopAction;
                set => system.S.stopAction = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.S.emissionEnabled;
                set => system.S.emissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => system.S.rateOverTime;
                set => system.S.rateOverTime = value;
            }

            public float rateOverTimeMultiplier
            {
                get => system.S.rateOverTime.constant;
                set => system.S.rateOverTime.constant = value;
            }

            public int burstCount
            {
                get => system.S.bursts.Count;
                set
                {
                    var bursts = system.S.bursts;
                    while (bursts.Count < value)
                    {
                        bursts.Add(new Burst(0f, 0));
                    }
                    if (bursts.Count > value)
                    {
                        bursts.RemoveRange(Math.Max(0, value), bursts.Count - Math.Max(0, value));
                    }
                }
            }

            // Setting past the end grows the list (Unity would refuse with an error).
            public void SetBurst(int index, Burst burst)
            {
                if (index < 0)
                {
                    return;
                }
                if (index >= burstCount)
                {
                    burstCount = index + 1;
                }
                system.S.bursts[index] = burst;
            }

            public Burst GetBurst(int index) => system.S.bursts[index];

            public void SetBursts(Burst[] bursts) => SetBursts(bursts, bursts.Length);

            public void SetBursts(Burst[] bursts, int size)
            {
                system.S.bursts.Clear();
                for (int i = 0; i < size && i < bursts.Length; i++)
                {
                    system.S.bursts.Add(bursts[i]);
                }
            }

            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, system.S.bursts.Count);
                system.S.bursts.CopyTo(0, bursts, 0, n);
                return n;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.S.shapeEnabled;
                set => system.S.shapeEnabled = value;
            }

            public float radius
            {
                get => system.S.shapeRadius;
                set => system.S.shapeRadius = value;
            }
        }

        // Settings and runtime sit in a holder that knows its system, so a clone made field by field
        // gets its own settings (and a fresh, not yet started runtime) on first use.
        private sealed class State
        {
            public ParticleSystem owner;

            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxCurve startRotation = 0f;
            public MinMaxCurve gravityModifier = 0f;
            public MinMaxGradient startColor = Color.white;
            public float simulationSpeed = 1f;
            public bool useUnscaledTime;
            public int maxParticles = 1000;
            public ParticleSystemStopAction stopAction;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public List<Burst> bursts = new List<Burst>();
            public bool shapeEnabled = true;
            public float shapeRadius = 1f;

            public bool playing;
            public bool emitting;
            public bool paused;
            public float cycleTime;
            public float simTime;
            public float emitAccumulator;
            public List<float> deaths = new List<float>();
            public bool wasLive;
            public double lastTime = double.NaN;
            public bool pendingStopAction;
            /// <summary>
            /// The generator always starts from seed 1, and CopyFor reseeds clones the same way.
            /// Burst counts, burst probability rolls and particle lifetimes therefore repeat
            /// exactly from run to run and clone to clone. Unity differs: by default each system
            /// picks a new random seed when it plays.
            /// </summary>
            public System.Random random = new System.Random(1);

            public State CopyFor(ParticleSystem system)
            {
                var copy = (State)MemberwiseClone();
                copy.owner = system;
                copy.bursts = new List<Burst>(bursts);
                copy.playing = copy.emitting = copy.paused = copy.wasLive = copy.pendingStopAction = false;
                copy.cycleTime = copy.simTime = copy.emitAccumulator = 0f;
                copy.deaths = new List<float>();
                copy.lastTime = double.NaN;
                copy.random = new System.Random(1);
                return copy;
            }
        }

        private State state;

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

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public bool isPlaying
        {
            get
            {
                Sync();
                return S.playing && !S.paused;
            }
        }

        public bool isEmitting
        {
            get
            {
                Sync();
                return S.playing && S.emitting && !S.paused;
            }
        }

        public bool isPaused
        {
            get
            {
                Sync();
                return S.paused;
            }
        }

        public bool isStopped
        {
            get
            {
                Sync();
                return !S.playing && !S.paused && S.deaths.Count == 0;
            }
        }

        public int particleCount
        {
            get
            {
                Sync();
                return S.deaths.Count;
            }
        }

        // Time into the current cycle.
        public float time
        {
            get
            {
                Sync();
                return S.cycleTime;
            }
            set
            {
                Sync();
                S.cycleTime = Math.Max(0f, Math.Min(value, S.duration));
            }
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.PlaySelf();
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.StopSelf(stopBehavior);
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Sync();
                if (ps.S.playing)
                {
                    ps.S.paused = true;
                }
            }
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Sync();
                ps.S.deaths.Clear();
                ps.S.emitAccumulator = 0f;
            }
        }

        public new bool IsAlive() => IsAlive(true);

        public new bool IsAlive(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (!ps.isStopped)
                {
                    return true;
                }
            }
            return false;
        }

        public void Emit(int count)
        {
            if (Sync())
            {
                AddParticles(count, S.startLifetime);
            }
        }

        public void Emit(EmitParams emitParams, int count)
        {
            if (Sync())
            {
                // Only the lifetime from EmitParams is used. Position, velocity, size, rotation
                // and start color are ignored, whereas Unity applies whichever of them were set to
                // the emitted particles.
                AddParticles(count, emitParams.lifetimeSet ? new MinMaxCurve(emitParams.startLifetime) : S.startLifetime);
            }
        }

        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (!withChildren)
            {
                return new[] { this };
            }
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        private void PlaySelf()
        {
            if (!Sync())
            {
                return;
            }
            var s = S;
            if (s.paused)
            {
                s.paused = false;
                return;
            }
            if (!s.playing)
            {
                StartPlaying();
            }
        }

        private void StartPlaying()
        {
            var s = S;
            s.playing = true;
            s.emitting = true;
            s.paused = false;
            s.cycleTime = 0f;
            s.emitAccumulator = 0f;
            FireBursts(-1f, 0f);
        }

        private void StopSelf(ParticleSystemStopBehavior behavior)
        {
            Sync();
            var s = S;
            if (s.playing || s.paused)
            {
                s.playing = false;
                s.emitting = false;
                s.paused = false;
                s.pendingStopAction = true;
            }
            s.cycleTime = 0f;
            if (behavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                s.deaths.Clear();
            }
        }

        // Brings the system up to the current time; answers whether it is live (object active).
        private bool Sync()
        {
            var s = S;
            RenderTicker.Add(this);
            double now = s.useUnscaledTime ? Time.unscaledTimeD : Time.timeD;
            if (double.IsNaN(s.lastTime) || now < s.lastTime)
            {
                s.lastTime = now;
            }
            float dt = (float)(now - s.lastTime);
            s.lastTime = now;
            bool live = this != null && gameObject != null && gameObject.activeInHierarchy;
            if (!live)
            {
                if (s.wasLive)
                {
                    s.wasLive = false;
                    s.playing = s.emitting = s.paused = false;
                    s.deaths.Clear();
                    s.emitAccumulator = 0f;
                }
                return false;
            }
            if (!s.wasLive)
            {
                s.wasLive = true;
                if (s.playOnAwake)
                {
                    s.deaths.Clear();
                    StartPlaying();
                }
                return true;
            }
            if (dt > 0f && !s.paused)
            {
                Simulate(dt * s.simulationSpeed);
            }
            return true;
        }

        private void Simulate(float dt)
        {
            var s = S;
            s.simTime += dt;
            float remaining = dt;
            while (remaining > 0f && s.playing && s.emitting)
            {
                float step = Math.Min(remaining, s.duration - s.cycleTime);
                float from = s.cycleTime;
                s.cycleTime += step;
                remaining -= step;
                if (s.emissionEnabled)
                {
                    s.emitAccumulator += s.rateOverTime.Average * step;
                    int n = (int)s.emitAccumulator;
                    s.emitAccumulator -= n;
                    AddParticles(n, s.startLifetime);
                }
                FireBursts(from, s.cycleTime);
                if (s.cycleTime >= s.duration)
                {
                    if (s.loop)
                    {
                        s.cycleTime = 0f;
                        FireBursts(-1f, 0f);
                    }
                    else
                    {
                        s.cycleTime = s.duration;
                        s.playing = false;
                        s.emitting = false;
                        s.pendingStopAction = true;
                    }
                }
            }
            float simTime = s.simTime;
            s.deaths.RemoveAll(d => d <= simTime);
        }

        // Bursts due in (from, to] of the current cycle.
        private void FireBursts(float from, float to)
        {
            var s = S;
            if (!s.emissionEnabled)
            {
                return;
            }
            foreach (var burst in s.bursts)
            {
                for (int k = 0; k < 10000; k++)
                {
                    if (burst.cycleCount > 0 && k >= burst.cycleCount)
                    {
                        break;
                    }
                    if (k > 0 && burst.repeatInterval <= 0f)
                    {
                        break;
                    }
                    float t = burst.time + k * burst.repeatInterval;
                    if (t > to)
                    {
                        break;
                    }
                    if (t > from && s.random.NextDouble() < burst.probability)
                    {
                        var count = burst.count;
                        int n = count.mode == ParticleSystemCurveMode.TwoConstants
                            ? s.random.Next((int)count.constantMin, (int)Math.Max(count.constantMin, count.constantMax) + 1)
                            : (int)count.constant;
                        AddParticles(n, s.startLifetime);
                    }
                }
            }
        }

        private void AddParticles(int count, MinMaxCurve lifetime)
        {
            var s = S;
            for (int i = 0; i < count && s.deaths.Count < s.maxParticles; i++)
            {
                s.deaths.Add(s.simTime + lifetime.Sample(s.random));
            }
        }

        void IEngineTicked.EngineTick()
        {
            Sync();
            var s = S;
            // A stop action is queued the moment emission ends, whether through Stop or the end of
            // a non-looping cycle, and it runs on the next tick even if particles are still alive.
            // Unity instead waits until the system has stopped and every particle has died.
            if (!s.pendingStopAction)
            {
                return;
            }
            s.pendingStopAction = false;
            switch (s.stopAction)
            {
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
                case ParticleSystemStopAction.Callback:
                    SendStopped();
                    break;
            }
        }

        // Unity's message to the scripts on the system's object when its stop action is Callback.
        private void SendStopped()
        {
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                if (script == null)
                {
                    continue;
                }
                for (var type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    var method = type.GetMethod("OnParticleSystemStopped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method == null)
                    {
                        continue;
                    }
                    try
                    {
                        method.Invoke(script, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    break;
                }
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
