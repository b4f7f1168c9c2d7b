/*
 * Perk grid cell. It is interactable and unmasked only when revealed. It shows a reward marker
 * when allowed and collectable, and takes its icon, corner text and colour from the perk. Tree
 * perks also show a hero portrait.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ALRARO.VeldaRia;
using System.Linq;
using ALRARO;

public class WikiPerkGridItem : MonoBehaviour
{
    public StaticDataPerk Perk;
    public StaticDataHero Hero;
    public bool AllowAcquireBing;

    [Header("Component")]
    public GameObject RevealMask;
    public Selectable Control;
    public Image IconControl;
    public Image HeroControl;
    public TextMeshProUGUI LevelTextControl;
    public CollectBing BingMark;

    public void Refresh()
    {
        Control.interactable = WikiUtil.IsRevealed(Perk);
        // The mask mirrors interactability, so revealed and masked states never overlap.
        RevealMask.SetActive(!Control.interactable);
        if (AllowAcquireBing)
        {
            var quest = DataStoreQuest.GetWikiQuest(Perk);
            BingMark.gameObject.SetActive(QuestSystem.Instance.CanCollectReward(quest));
        }
        else 
        {
            BingMark.gameObject.SetActive(false);
        }
        IconControl.sprite = Perk.Icon;
        LevelTextControl.text = Perk.CornerMarkText;
        LevelTextControl.color = Perk.CornerMarkColor;

        if (Perk.Type == PerkType.Tree)
        {
            // Takes the first prerequisite key other than this hero's that resolves to a hero, so
            // keys [A, B] viewed from A show B. Hero must be set, as WikiPerkDataAdapter does for
            // tree perks.
            var anotherHero = Perk.PrerequisiteKeys
                .Where(key => key != Hero.HeroKey)
                .Select(DataStoreHero.GetHero)
                .FirstOrDefault(hero => hero);
            if (!anotherHero)
            {
                anotherHero = Hero;
            }
            HeroControl.sprite = anotherHero.IconHalf;
            HeroControl.gameObject.SetActive(true);
        }
        else if (HeroControl)
        {
            HeroControl.gameObject.SetActive(false);
        }
    }
}
