/*
 * Shows an icon for each held perk whose type is in ConcernedPerk, kept in step with PerkSystem.
 * Start builds icons for perks already held and subscribes to the acquire and remove events, and
 * OnDestroy unsubscribes. Update fades the widget when the HuangLaoBing character's viewport x
 * passes 0.9: alpha heads to 0.15 instead of 0.7.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;

public class PerkWidget : MonoBehaviour
{
    public bool HideIconGo;
    public List<PerkType> ConcernedPerk;
    public bool ShowBorder;
    public PerkIcon IconPrefab;
    
    private PerkSystem _perkSystem;
    private readonly Dictionary<StaticDataPerk, PerkIcon> _iconByPerk = new();
    private CanvasGroup _canvasGroup;
    private float _lastAcquireTime;

    public float LastAcquireTime => _lastAcquireTime;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        // Clearing in Awake destroys any child objects placed in the scene, so only spawned icons
        // remain.
        Clear();
    }

    void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        Dispose();
    }

    void Update()
    {
        Vector2 hlbPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
        var viewportPos = CameraManager.Instance.MainCam.WorldToViewportPoint(hlbPos);
        float targetValue = viewportPos.x > 0.9f ? 0.15f : 0.7f ;
        // Alpha changes by at most 5 per unit of WbtTree.MomentDeltaTime, so a full fade from 0.7
        // to 0.15 takes 0.11 units.
        _canvasGroup.alpha =Mathf.MoveTowards(_canvasGroup.alpha,
            targetValue, WbtTree.MomentDeltaTime * 5f);
    }
    
    private void Clear()
    {
        _iconByPerk.Clear();
        foreach (Transform childTransform in transform)
        {
            Destroy(childTransform.gameObject);
        } 
    }
    private void Init()
    {
        // Read in Start rather than Awake, so PerkSystem's Awake, which sets Instance, has already
        // run for objects loaded together.
        _perkSystem = PerkSystem.Instance;
        Clear();
        
        foreach (var perk in _perkSystem.AcquiredPerks)
        {
            AddPerkIcon(perk);
        }

        _perkSystem.OnAcquirePerk += OnAcquirePerk;
        _perkSystem.OnRemovePerk += OnRemovePerk;
    }

    private void Dispose()
    {
        // Skips unsubscribing when Start never ran or the system is already destroyed.
        if (_perkSystem)
        {
            _perkSystem.OnAcquirePerk -= OnAcquirePerk;
            _perkSystem.OnRemovePerk -= OnRemovePerk;
        }
    }
    
    private void OnAcquirePerk(RuntimePerk instance)
    {
        AddPerkIcon(instance.StaticData);
    }

    private void AddPerkIcon(StaticDataPerk perk)
    {
        if (ConcernedPerk.Contains(perk.Type))
        {
            PerkIcon pi = Instantiate(IconPrefab,transform);
            pi.Perk = perk;
            pi.ShowBorder = ShowBorder;
            pi.Refresh();
            pi.State = PerkIcon.StateEnum.Default;
            pi.Focus = false;
            _iconByPerk[perk] = pi;
            // Only perks of a concerned type update the timestamp.
            _lastAcquireTime = WbtTree.GeneralTimeSinceLoad;
            if (HideIconGo)
            {
                // A hidden icon still exists and stays in the dictionary, so removal works the
                // same way.
                pi.gameObject.SetActive(false);
            }
        }
    }

    private void OnRemovePerk(RuntimePerk instance)
    {
        if (ConcernedPerk.Contains(instance.StaticData.Type))
        {
            GameObject removedGo = _iconByPerk[instance.StaticData].gameObject;
            Destroy(removedGo);
            _iconByPerk.Remove(instance.StaticData);
        }
    }
}
