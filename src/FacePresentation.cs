/*
 * Shows one face GameObject at a time, chosen from two layers of expression state. Layer 1
 * overrides whenever it is not None; otherwise layer 0 decides the face. SetLayer0 and SetLayer1
 * record a type, a start time and a duration. Update reverts a timed layer to its default once the
 * duration passes, and LateUpdate then activates the matching face and deactivates the others.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using Random = UnityEngine.Random;

public class FacePresentation : MonoBehaviour
{
    public enum PawnFaceTypeLayer0
    {
        Fine,
        Angry
    }

    public enum PawnFaceTypeLayer1
    {
        None,
        Sad,
        Blank,
        Dizzy,
    }

    private PawnFaceTypeLayer0 _currentLayer0;
    private float _lastSetFaceTypeTime0;
    private float _lastFaceTypeDuration0;
    private PawnFaceTypeLayer1 _currentLayer1;
    private float _lastSetFaceTypeTime1;
    private float _lastFaceTypeDuration1;

    public GameObject FaceFine;
    public GameObject FaceSad;
    public GameObject FaceAngry;
    public GameObject FaceBland;
    public GameObject FaceDizzy;

    private GameObject[] _allGo;
    private SpriteRenderer[] _allSpriteRenderer;
    private AlraroRenderDataSetter[] _allPerRendererDataSetter;

    private void Awake()
    {
        _allGo = new[] { FaceFine, FaceSad, FaceAngry, FaceBland, FaceDizzy };
        // Inactive children are included, so hidden faces also receive sorting-order and tint
        // changes.
        _allSpriteRenderer = GetComponentsInChildren<SpriteRenderer>(true);
        _allPerRendererDataSetter = GetComponentsInChildren<AlraroRenderDataSetter>(true);
    }

    private void Update()
    {
        // Only timed settings expire; a duration of 0 or the default -1 keeps the type until the
        // next Set call. Example: SetLayer0(Angry, 2) at time 10 is still Angry at 12 and becomes
        // Fine on the first Update after 12.
        if (_lastFaceTypeDuration0 > 0 && _currentLayer0 != PawnFaceTypeLayer0.Fine && WbtTree.GeneralTimeSinceLoad - _lastSetFaceTypeTime0 > _lastFaceTypeDuration0)
        {
            _currentLayer0 = PawnFaceTypeLayer0.Fine;
        }

        if (_lastFaceTypeDuration1 > 0 && _currentLayer1 != PawnFaceTypeLayer1.None && WbtTree.GeneralTimeSinceLoad - _lastSetFaceTypeTime1 > _lastFaceTypeDuration1)
        {
            _currentLayer1 = PawnFaceTypeLayer1.None;
        }
    }

    /// <summary>
    /// Runs after Update, so a layer that expired this frame is already reflected in the face
    /// shown.
    /// </summary>
    private void LateUpdate()
    {
        if (_currentLayer1 == PawnFaceTypeLayer1.None)
        {
            switch (_currentLayer0)
            {
                case PawnFaceTypeLayer0.Fine:
                    ShowOneHideOther(_allGo, FaceFine);
                    break;
                case PawnFaceTypeLayer0.Angry:
                    ShowOneHideOther(_allGo, FaceAngry);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", _currentLayer0, null);
            }
        }
        else
        {
            if (_currentLayer1 == PawnFaceTypeLayer1.Sad)
                ShowOneHideOther(_allGo, FaceSad);
            else if (_currentLayer1 == PawnFaceTypeLayer1.Blank)
                ShowOneHideOther(_allGo, FaceBland);      
            else if (_currentLayer1 == PawnFaceTypeLayer1.Dizzy)
                ShowOneHideOther(_allGo, FaceDizzy);
        }
    }

    public void SetSortingOrder(int order)
    {
        for (int i = 0; i < _allSpriteRenderer.Length; i++)
        {
            _allSpriteRenderer[i].sortingOrder = order;
        }
    }

    public void SetLayer0(PawnFaceTypeLayer0 type, float duration = -1)
    {
        _lastSetFaceTypeTime0 = WbtTree.GeneralTimeSinceLoad;
        _lastFaceTypeDuration0 = duration;
        _currentLayer0 = type;
    }

    public void SetLayer1(PawnFaceTypeLayer1 type, float duration = -1)
    {
        _lastSetFaceTypeTime1 = WbtTree.GeneralTimeSinceLoad;
        _lastFaceTypeDuration1 = duration;
        _currentLayer1 = type;
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (!go)
            return;

        // SetActive is called only when the state actually differs, so faces already in the right
        // state are left untouched each LateUpdate.
        if (go.activeSelf != active)
            go.SetActive(active);
    }

    /// <summary>
    /// Matches by reference: the matching slot is shown and every other slot is hidden. If showThis
    /// is null, every non-null slot is hidden.
    /// </summary>
    private static void ShowOneHideOther(GameObject[] all, GameObject showThis)
    {
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] == showThis)
            {
                SetActive(all[i], true);
            }
            else
            {
                SetActive(all[i], false);
            }
        }
    }

    /// <summary>
    /// Timestamps are copied along with the types, so a timed expression on the copy expires at the
    /// same moment as on the source instead of restarting.
    /// </summary>
    public void CopyStateFrom(FacePresentation from)
    {
        _currentLayer0 = from._currentLayer0;
        _lastSetFaceTypeTime0 = from._lastSetFaceTypeTime0;
        _lastFaceTypeDuration0 = from._lastFaceTypeDuration0;
        _currentLayer1 = from._currentLayer1;
        _lastSetFaceTypeTime1 = from._lastSetFaceTypeTime1;
        _lastFaceTypeDuration1 = from._lastFaceTypeDuration1;
    }
    
    public void SetTintColor(Color c)
    {
        foreach (var setter in _allPerRendererDataSetter)
        {
            // Every setter found in Awake gets the same colour as its "_TintColor" runtime
            // multiplier.
            setter.SetRuntimeMultiplier("_TintColor", c);
        }
    }
}
