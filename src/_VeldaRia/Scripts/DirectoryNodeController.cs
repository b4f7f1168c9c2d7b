/*
 * Drives one clickable node icon in a directory UI backed by a HyRun asset. Setup stores the run,
 * places the node, picks a random bob phase and copies the run's icon. SetState chooses the
 * active, locked or coming-soon visuals. Each Update is skipped while WbtTree.GeneralScale is
 * below 1. Otherwise it shows the matching icon, and for an active node it hit-tests the mouse
 * against the node's Collider2D. A left press raises OnClick; without one, the icon scales toward
 * HoverScale or bobs. Hover changes are reported through OnHoverChanged once the state switch has
 * run.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;


namespace _VeldaRia.Scripts
{
    public class DirectoryNodeController : MonoBehaviour
    {
        public enum StateEnum
        {
            Active,
            Lock,
            ComingSoon
        }
        
        [Header("Scales")]
        public float ZoomTime = 0.5f;
        public float OptionBaseScale = 1.1f;
        public float OptionFloatAmplitude = 0.05f;
        public float OptionFloatSpeed = 180f;
        public float HoverScale = 1.5f;

        public Image ActiveIconRenderer;
        public Image LockIconRenderer;
        public Image ComingSoonRenderer;

        private Collider2D _mouseCollider;
        /// <summary>
        /// Random offset in radians, set in Setup, so nodes bob out of step with one another.
        /// </summary>
        private float _phase;
        private bool _mouseHover;
        /// <summary>
        /// The hover value last reported, compared each frame so that OnHoverChanged fires only
        /// when hover actually changes.
        /// </summary>
        private bool _lastMouseHover;
        private StateEnum _state;
        private HyRun _runSO;

        public bool MouseHover => _mouseHover;
        public event Action<DirectoryNodeController> OnClick;
        public event Action<DirectoryNodeController, bool> OnHoverChanged;
        public StateEnum State => _state;
        public HyRun RunSO => _runSO;


        private void Awake()
        {
            TryGetComponent(out _mouseCollider);
        }

        /// <summary>
        /// Clears every subscriber so a destroyed node keeps no references to its listeners.
        /// </summary>
        private void OnDestroy()
        {
            OnClick = null;
            OnHoverChanged = null;
        }


        public void Setup(HyRun run, Vector2 localPos)
        {
            _runSO = run;
            transform.localPosition = localPos;
            _phase = UnityEngine.Random.Range(0f, Mathf.PI * 2);
            ActiveIconRenderer.sprite = _runSO.Icon;
        }

        private void Update()
        {
            // Below a general scale of 1 the whole update is skipped, including hit-testing,
            // clicks and hover events.
            if (WbtTree.GeneralScale < 1f)
            {
                return;
            }

            switch (_state)
            {
                case StateEnum.Active:

                    Utility.SetActive(ActiveIconRenderer.gameObject, true);
                    Utility.SetActive(LockIconRenderer.gameObject, false);
                    Utility.SetActive(ComingSoonRenderer.gameObject, false);

                    var worldPos = (Vector2)HyInputManager.CurrentMouseWorldPos;
                    _mouseHover = OverlapPoint(worldPos);

                    // A click returns before the hover-change check. A hover that starts on the
                    // click frame is therefore reported on the next frame that reaches the check.
                    if (_mouseHover && HyInputManager.GetMouseLeftButtonPressed())
                    {
                        OnClick?.Invoke(this);
                        return;
                    }

                    // 悬停状态
                    if (_mouseHover)
                    {
                        // MoveTowards moves each axis by at most GeneralDeltaTime / ZoomTime. With
                        // ZoomTime 0.5 and a 0.016 s frame that is 0.032 per frame, so growing
                        // from about 1.1 to 1.5 takes about 13 frames, roughly 0.2 s.
                        ActiveIconRenderer.transform.localScale = Vector3.MoveTowards(ActiveIconRenderer.transform.localScale, Vector3.one * HoverScale, WbtTree.GeneralDeltaTime / ZoomTime);
                    }
                    else
                    {
                        // Bobbing uses unscaled Time.time, and OptionFloatSpeed is in degrees per
                        // second. With the defaults, 180 gives one full cycle every 2 s, and the
                        // scale swings between 1.05 and 1.15.
                        var addedScale = OptionFloatAmplitude * Mathf.Sin((Time.time * OptionFloatSpeed) * Mathf.Deg2Rad + _phase);
                        var scale = OptionBaseScale + addedScale;

                        ActiveIconRenderer.transform.localScale = Vector3.one * scale;
                    }

                    ActiveIconRenderer.color = Color.white;

                    break;
                case StateEnum.Lock:
                    Utility.SetActive(ActiveIconRenderer.gameObject, false);
                    Utility.SetActive(LockIconRenderer.gameObject, true);
                    Utility.SetActive(ComingSoonRenderer.gameObject, false);

                    // A locked node never counts as hovered, so switching from Active to Lock
                    // while hovered reports hover off.
                    _mouseHover = false;

                    break;
                case StateEnum.ComingSoon:
                    Utility.SetActive(ActiveIconRenderer.gameObject, false);
                    Utility.SetActive(LockIconRenderer.gameObject, false);
                    Utility.SetActive(ComingSoonRenderer.gameObject, true);
                    break;
                default:
                    // Reached only by a value outside the three enum members.
                    throw new ArgumentOutOfRangeException();
            }

            if (_lastMouseHover != _mouseHover)
            {
                _lastMouseHover = _mouseHover;
                OnHoverChanged?.Invoke(this, _lastMouseHover);
            }
        }

        public void SetState(StateEnum state)
        {
            _state = state;
        }

        /// <summary>
        /// Looks the collider up again whenever the cached reference is missing or destroyed, then
        /// tests whether the world point lies inside it.
        /// </summary>
        private bool OverlapPoint(Vector2 point)
        {
            if (!_mouseCollider)
            {
                TryGetComponent(out _mouseCollider);
            }

            return _mouseCollider.OverlapPoint(point);
        }
    }
}
