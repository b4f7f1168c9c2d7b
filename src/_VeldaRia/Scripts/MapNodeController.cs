/*
 * Drives one node icon on a map panel, backed by a RuntimeMapNode. Setup stores the node, its
 * local position, a random bob phase and the owning FriendPanel. Refresh picks the main and side
 * sprites from the node's types and snaps the colours to the node's state. Update, skipped while
 * WbtTree.GeneralScale is below 1, eases scale and colour toward each state's look frame by frame.
 * Only an Enabled node is hit-tested against its Collider2D; it raises OnClick on a left press
 * when the panel allows interaction, and reports hover changes through OnHoverChanged.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ALRARO;


namespace _VeldaRia.Scripts
{
    public class MapNodeController : MonoBehaviour
    {
        [Header("Scales")]
        public float ZoomTime = 0.5f;
        public float OptionBaseScale = 1.1f;
        public float OptionFloatAmplitude = 0.08f;
        public float OptionFloatSpeed = 360f;
        public float HoverScale = 1.5f;

        [Header("Colors")]
        public Color MainIconPassedColor = new Color(0.8f, 0.8f, 0.8f, 0.4f);

        public Image MainIconRenderer;
        public Image SideIconRenderer;
        public Image CheckMarkRenderer;

        /// <summary>
        /// Main-type sprites, chosen by Refresh from the node's MapMainNodeType.
        /// </summary>
        public Sprite GoldIcon;
        public Sprite WeaponIcon;
        public Sprite TavernIcon;
        public Sprite TreeIcon;
        public Sprite DrugIcon;
        public Sprite BossIcon;

        /// <summary>
        /// UnknownIcon replaces both sprites while the Bad_Map combat event exists. The sprites
        /// after it are chosen from the node's MapSideNodeType.
        /// </summary>
        public Sprite UnknownIcon;
        public Sprite ChefIcon;
        public Sprite WbChallengeIcon;
        public Sprite DonationIcon;
        public Sprite ElementIcon;
        public Sprite ExchangeIcon;
        public Sprite MarketStallIcon;
        public Sprite StrangeAdventureIcon;
        public Sprite CanStallIcon;

        private Collider2D _mouseCollider;
        private float _phase;
        private RuntimeMapNode _mapNode;
        private bool _mouseHover;
        private bool _lastMouseHover;
        /// <summary>
        /// Queried on each click so that presses are ignored while the owning panel is not
        /// interactable.
        /// </summary>
        private FriendPanel _ownerFriendPanel;

        public RuntimeMapNode MapNode => _mapNode;
        public event Action<MapNodeController> OnClick;
        public event Action<MapNodeController, bool> OnHoverChanged;

        private void Awake()
        {
            TryGetComponent(out _mouseCollider);
        }

        private void OnDestroy()
        {
            OnClick = null;
            OnHoverChanged = null;
        }


        /// <summary>
        /// Must run before the first Update and before Refresh, because both read _mapNode.
        /// </summary>
        public void Setup(RuntimeMapNode mapNode, Vector2 localPos, FriendPanel ownerFriendPanel)
        {
            _mapNode = mapNode;
            transform.localPosition = localPos;
            _phase = UnityEngine.Random.Range(0f, Mathf.PI * 2);
            _ownerFriendPanel = ownerFriendPanel;
        }

        private void Update()
        {
            // Below a general scale of 1 nothing updates: no hit-testing, scale or colour easing,
            // or hover events.
            if (WbtTree.GeneralScale < 1f)
            {
                return;
            }

            switch (_mapNode.State)
            {
                case MapNodeState.Enabled:

                    var worldPos = (Vector2)HyInputManager.CurrentMouseWorldPos;
                    _mouseHover = OverlapPoint(worldPos);

                    // All three conditions must hold. A press over the node while the panel is not
                    // interactable falls through to the hover scaling instead of clicking.
                    if (_mouseHover && HyInputManager.GetMouseLeftButtonPressed() && _ownerFriendPanel.IsPanelInteractable())
                    {
                        OnClick?.Invoke(this);
                        return;
                    }

                    // 悬停状态
                    if (_mouseHover)
                    {
                        // Grows toward HoverScale by at most GeneralDeltaTime / ZoomTime per
                        // frame. With ZoomTime 0.5 and a 0.016 s frame, going from about 1.1 to
                        // 1.5 takes roughly 13 frames.
                        MainIconRenderer.transform.localScale = Vector3.MoveTowards(MainIconRenderer.transform.localScale, Vector3.one * HoverScale, WbtTree.GeneralDeltaTime / ZoomTime);
                    }
                    else
                    {
                        // Bobbing uses unscaled Time.time at OptionFloatSpeed degrees per second.
                        // With the defaults, 360 gives one cycle per second, and the scale swings
                        // between 1.02 and 1.18.
                        var addedScale = OptionFloatAmplitude * Mathf.Sin((Time.time * OptionFloatSpeed) * Mathf.Deg2Rad + _phase);
                        var scale = OptionBaseScale + addedScale;

                        MainIconRenderer.transform.localScale = Vector3.one * scale;
                    }

                    // Colours are set outright here, so an enabled node shows full white at once,
                    // whatever fade it was in before.
                    MainIconRenderer.color = Color.white;
                    SideIconRenderer.color = Color.white;
                    CheckMarkRenderer.enabled = false;

                    break;
                // A node that is disabled but not yet passed cannot be hovered. Its icon eases
                // back to scale 1 and stays fully coloured.
                case MapNodeState.DisableStay:
                    _mouseHover = false;

                    // Every disabled state eases the scale back to 1 at the same rate as the hover
                    // zoom.
                    MainIconRenderer.transform.localScale = Vector3.MoveTowards(MainIconRenderer.transform.localScale, Vector3.one, WbtTree.GeneralDeltaTime / ZoomTime);
                    MainIconRenderer.color = Color.white;
                    SideIconRenderer.color = Color.white;
                    CheckMarkRenderer.enabled = false;
                    break;
                case MapNodeState.DisabledPassed:
                    _mouseHover = false;

                    MainIconRenderer.transform.localScale = Vector3.MoveTowards(MainIconRenderer.transform.localScale, Vector3.one, WbtTree.GeneralDeltaTime / ZoomTime);

                    // Vector4.MoveTowards limits the whole colour step to 5 * delta. From white to
                    // the passed tint the distance is about 0.69, so the fade takes about 0.14 s
                    // of scaled time.
                    MainIconRenderer.color = Vector4.MoveTowards(MainIconRenderer.color, MainIconPassedColor, 5f * WbtTree.GeneralDeltaTime);
                    SideIconRenderer.color = Vector4.MoveTowards(SideIconRenderer.color, MainIconPassedColor, 5f * WbtTree.GeneralDeltaTime);
                    CheckMarkRenderer.enabled = true;
                    break;
                case MapNodeState.DisabledAbandoned:
                    _mouseHover = false;

                    MainIconRenderer.transform.localScale = Vector3.MoveTowards(MainIconRenderer.transform.localScale, Vector3.one, WbtTree.GeneralDeltaTime / ZoomTime);
                    // Abandoned nodes fade both icons to fully transparent. From white the colour
                    // distance is 2, so the fade takes about 0.4 s of scaled time.
                    MainIconRenderer.color = Vector4.MoveTowards(MainIconRenderer.color, Color.clear, 5f * WbtTree.GeneralDeltaTime);
                    SideIconRenderer.color = Vector4.MoveTowards(SideIconRenderer.color, Color.clear, 5f * WbtTree.GeneralDeltaTime);
                    CheckMarkRenderer.enabled = false;
                    break;
            }

            // Runs after every state case, so leaving Enabled while hovered reports hover off on
            // that frame.
            if (_lastMouseHover != _mouseHover)
            {
                _lastMouseHover = _mouseHover;
                OnHoverChanged?.Invoke(this, _lastMouseHover);
            }
        }


        /// <summary>
        /// Reads _mapNode, so it needs Setup first. It sets the sprites and snaps the colours,
        /// which Update's fades would otherwise reach gradually.
        /// </summary>
        public void Refresh()
        {
            switch (_mapNode.MainNodeType)
            {
                case MapMainNodeType.Gold:
                    MainIconRenderer.sprite = GoldIcon;
                    break;
                case MapMainNodeType.Item:
                    MainIconRenderer.sprite = WeaponIcon;
                    break;
                case MapMainNodeType.Tavern:
                    MainIconRenderer.sprite = TavernIcon;
                    break;
                case MapMainNodeType.Tree:
                    MainIconRenderer.sprite = TreeIcon;
                    break;
                case MapMainNodeType.Drug:
                    MainIconRenderer.sprite = DrugIcon;
                    break;
                case MapMainNodeType.Boss:
                    MainIconRenderer.sprite = BossIcon;
                    break;
                default:
                    // Any main type without a case here throws, so each new MapMainNodeType needs
                    // its own sprite case.
                    throw new ArgumentOutOfRangeException();
            }

            // A Null side type hides the side icon. Any other value shows it and must match one of
            // the cases below, or the call throws.
            if (_mapNode.SideNodeType != MapSideNodeType.Null)
            {
                Utility.SetActive(SideIconRenderer.gameObject, true);

                switch (_mapNode.SideNodeType)
                {
                    case MapSideNodeType.Chef:
                        SideIconRenderer.sprite = ChefIcon;
                        break;
                    case MapSideNodeType.WbChallenge:
                        SideIconRenderer.sprite = WbChallengeIcon;
                        break;
                    case MapSideNodeType.Donation:
                        SideIconRenderer.sprite = DonationIcon;
                        break;
                    case MapSideNodeType.Element:
                        SideIconRenderer.sprite = ElementIcon;
                        break;
                    case MapSideNodeType.Exchange:
                        SideIconRenderer.sprite = ExchangeIcon;
                        break;
                    case MapSideNodeType.StrangeAdventure:
                        SideIconRenderer.sprite = StrangeAdventureIcon;
                        break;
                    case MapSideNodeType.MarketStall:
                        SideIconRenderer.sprite = MarketStallIcon;
                        break;
                    case MapSideNodeType.CanStall:
                        SideIconRenderer.sprite = CanStallIcon;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                Utility.SetActive(SideIconRenderer.gameObject, false);
            }

            // Checked after both sprites are chosen so that it overrides them; the side sprite is
            // replaced even when the side icon is hidden.
            if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Map, true))
            {
                MainIconRenderer.sprite = UnknownIcon;
                SideIconRenderer.sprite = UnknownIcon;
            }

            // Snaps each state to its final colours. A passed node's main icon gets the passed
            // tint here, and its side icon is cleared.
            switch (_mapNode.State)
            {
                case MapNodeState.Enabled:
                    MainIconRenderer.color = Color.white;
                    SideIconRenderer.color = Color.white;
                    CheckMarkRenderer.enabled = false;
                    break;
                case MapNodeState.DisableStay:
                    MainIconRenderer.color = Color.white;
                    SideIconRenderer.color = Color.white;
                    CheckMarkRenderer.enabled = false;
                    break;
                case MapNodeState.DisabledPassed:
                    MainIconRenderer.color = MainIconPassedColor;
                    SideIconRenderer.color = Color.clear;
                    CheckMarkRenderer.enabled = true;
                    break;
                case MapNodeState.DisabledAbandoned:
                    MainIconRenderer.color = Color.clear;
                    SideIconRenderer.color = Color.clear;
                    CheckMarkRenderer.enabled = false;
                    break;
            }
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
