/*
 * Shows a hover preview of one map node that fades in and out. SetMapNode fills the main and side
 * labels through localization keys. It then clears the second row and reopens only the parts the
 * node needs: tavern hero icons, the challenge hero icon, or market stall info. Show only sets the
 * target alpha, and Update moves the canvas group's alpha toward it each frame, so SetMapNode and
 * Show can be called in either order.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;

public class MapNodePreviewPanel : MonoBehaviour
{
    public TextMeshProUGUI MainText;
    public TextMeshProUGUI PlusText;
    public TextMeshProUGUI SideText;
    public TextMeshProUGUI MarketStallInfo;

    public GameObject SecondRow;
    public HeroIcon[] TavernIcon;
    public HeroIcon ChallengeIcon;

    /// <summary>
    /// Alpha change per second of game time; at 10, a full fade takes 0.1 s.
    /// </summary>
    public float FadeSpeed = 10;

    private CanvasGroup _canvasGroup;
    private RuntimeMapNode _mapNode;
    private float _targetAlpha;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _targetAlpha = 0;
        _canvasGroup.alpha = 0;
    }

    private void Update()
    {
        // MoveTowards steps by at most FadeSpeed times the frame time and stops exactly at the
        // target, so alpha stays between 0 and 1.
        _canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, _targetAlpha, FadeSpeed * WbtTree.GeneralDeltaTime);
    }

    public void SetMapNode(RuntimeMapNode mapNode)
    {
        _mapNode = mapNode;
        LocalizationManager.Apply(MainText, GetTextKey(_mapNode.MainNodeType));
        if (_mapNode.SideNodeType != MapSideNodeType.Null)
        {
            PlusText.gameObject.SetActive(true);
            SideText.gameObject.SetActive(true);
            LocalizationManager.Apply(SideText, GetTextKey(_mapNode.SideNodeType));
            if (_mapNode.SideNodeType == MapSideNodeType.StrangeAdventure)
            {
                // Appended after localization has set the text; the stored level starts at 0, so
                // level 0 reads Lv1.
                SideText.text += $" Lv{mapNode.AdventureDifficultyLevel + 1}";
            }
        }
        else
        {
            PlusText.gameObject.SetActive(false);
            SideText.gameObject.SetActive(false);
        }

        // Reset first so icons or info from the previously shown node do not stay visible; tavern,
        // challenge and market stall parts can then appear together on one row.
        HideSecondRow();
        if (_mapNode.MainNodeType == MapMainNodeType.Tavern)
        {
            SecondRow.SetActive(true);
            // One icon per slot: with 3 slots and 2 tavern heroes, slots 0 and 1 show heroes and
            // slot 2 is hidden; heroes beyond the slot count are not shown.
            for (int i = 0; i < TavernIcon.Length; i++)
            {
                if (i < _mapNode.TavernHero.Count)
                {
                    TavernIcon[i].gameObject.SetActive(true);
                    TavernIcon[i].Avatar.sprite = _mapNode.TavernHero[i].IconHalf;
                }
                else
                {
                    TavernIcon[i].gameObject.SetActive(false);
                }
            }
        }

        if (_mapNode.SideNodeType == MapSideNodeType.WbChallenge)
        {
            SecondRow.SetActive(true);
            ChallengeIcon.gameObject.SetActive(true);
            ChallengeIcon.Avatar.sprite = _mapNode.WbChallengeHero.IconHalf;
        }

        if (_mapNode.SideNodeType == MapSideNodeType.MarketStall)
        {
            SecondRow.SetActive(true);
            MarketStallInfo.gameObject.SetActive(true);
            // The current diarrhea value is passed as the format argument of the localized text.
            LocalizationManager.Apply(MarketStallInfo, "friend_map_icon_marketstall_info",
                DiarrheaSystem.Instance.CurrentDiarrheaValue);
        }
    }

    private void HideSecondRow()
    {
        SecondRow.SetActive(false);
        for (int i = 0; i < TavernIcon.Length; i++)
        {
            TavernIcon[i].gameObject.SetActive(false);
        }

        ChallengeIcon.gameObject.SetActive(false);
        MarketStallInfo.gameObject.SetActive(false);
    }

    public void Show(bool show)
    {
        _targetAlpha = show ? 1 : 0;
    }

    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
    }

    /// <summary>
    /// Maps each main node type to its localization key; a value without a case throws
    /// ArgumentOutOfRangeException, so a new enum member needs a case here.
    /// </summary>
    private string GetTextKey(MapMainNodeType type)
    {
        var key = "";
        switch (type)
        {
            case MapMainNodeType.Null:
                key = "空";
                break;
            case MapMainNodeType.Gold:
                key = "friend_map_icon_gold";
                break;
            case MapMainNodeType.Item:
                key = "friend_map_icon_item";
                break;
            case MapMainNodeType.Tavern:
                key = "friend_map_icon_tavern";
                break;
            case MapMainNodeType.Tree:
                key = "friend_map_icon_tree";
                break;
            case MapMainNodeType.Drug:
                key = "friend_map_icon_drug";
                break;
            case MapMainNodeType.Boss:
                key = "friend_map_icon_boss";
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        return key;
    }

    /// <summary>
    /// Side-type counterpart; SetMapNode calls it only when the side type is not Null, and unlisted
    /// values throw the same way.
    /// </summary>
    private string GetTextKey(MapSideNodeType type)
    {
        var key = "";
        switch (type)
        {
            case MapSideNodeType.Null:
                key = "Empty";
                break;
            case MapSideNodeType.Chef:
                key = "friend_map_icon_chef";
                break;
            case MapSideNodeType.WbChallenge:
                key = "friend_map_icon_wbchallenge";
                break;
            case MapSideNodeType.Donation:
                key = "friend_map_icon_donation";
                break;
            case MapSideNodeType.Element:
                key = "friend_map_icon_element";
                break;
            case MapSideNodeType.Exchange:
                key = "friend_map_icon_exchange";
                break;
            case MapSideNodeType.StrangeAdventure:
                key = "friend_map_icon_strangeadventure";
                break;
            case MapSideNodeType.MarketStall:
                key = "friend_map_icon_marketstall";
                break;
            case MapSideNodeType.CanStall:
                key = "friend_map_icon_canstall";
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        return key;
    }
}
