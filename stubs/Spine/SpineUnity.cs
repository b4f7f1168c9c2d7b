// Stand-in for spine-unity (Spine.Unity): SkeletonDataAsset, SkeletonRenderer and SkeletonAnimation; advances the AnimationState each frame, renders nothing.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] private SkeletonData _skeletonData;

        // Stand-in: holds the animations the start describes (name, length, events) instead of loading exported files.
        public SkeletonData GetSkeletonData(bool quiet)
        {
            // The quiet flag is ignored and the result is never null, whereas spine-unity returns
            // null, and logs an error unless quiet is set, when the asset has no skeleton file to
            // load.
            if (_skeletonData == null)
            {
                _skeletonData = new SkeletonData();
            }

            return _skeletonData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        [NonSerialized] public bool valid;
        [NonSerialized] private Skeleton _skeleton;

        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return _skeleton;
            }
        }

        public Skeleton Skeleton => skeleton;

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }

            valid = true;
            // A missing skeletonDataAsset still gives a valid, empty skeleton here, whereas
            // spine-unity's Initialize logs an error and returns with valid left false.
            var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
            _skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
            {
                _skeleton.SetSkin(initialSkinName);
            }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public float timeScale = 1f;

        [SerializeField] protected string _animationName;

        [NonSerialized] private Spine.AnimationState _state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        public string AnimationName
        {
            get
            {
                if (!valid)
                {
                    return _animationName;
                }

                var entry = _state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                Initialize(false);
                var current = _state.GetCurrent(0);
                if (_animationName == value && current != null && current.Loop == loop)
                {
                    return;
                }

                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    _state.ClearTrack(0);
                }
                else
                {
                    _state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }

            base.Initialize(overwrite);
            _state = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName))
            {
                _state.SetAnimation(0, _animationName, loop);
                Update(0f);
            }
        }

        protected virtual void Update()
        {
            Update(Time.deltaTime);
        }

        // Advances the tracks by deltaTime times timeScale and fires their Event / Complete callbacks.
        public virtual void Update(float deltaTime)
        {
            Initialize(false);
            skeleton.Update(deltaTime);
            deltaTime *= timeScale;
            _state.Update(deltaTime);
            _state.Apply(skeleton);
        }
    }
}
