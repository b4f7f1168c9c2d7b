using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEditor.Events.UnityEventTools;

namespace Start
{
    /// <summary>
    /// The wiki's tabs besides the enemies', beside it in the panel, each listing what the data
    /// registers: foods (a grid whose selection shows the food's card and collects its wiki reward),
    /// heroes and weapons (a list whose selected entry's perks fill a grid; a click on a perk shows its
    /// card and collects its reward), and the cans' perks (selected like the foods). Each tab and each
    /// hero and weapon entry has its red dot counting the bing waiting.
    /// </summary>
    public static partial class Prefabs
    {
        static void BuildWikiTabs(Transform content, FriendWikiPanel wiki)
        {
            Data.RegisterWikiQuests();
            var food = WikiTab("Food", content, out var foodReward);
            var foods = WikiList<WikiFoodDataAdapter>("FoodList", food.transform, BuildWikiGridEntry<WikiPickGridItem>("WikiFood", true));
            food.MasterRoot = WikiMaster(foods, true, foodReward).gameObject;
            var foodCard = Build.Go("FoodDetail", food.transform).AddComponent<FoodCardDetailView>();
            foodCard.CardRoot = Build.Go("FoodCard", foodCard.transform);
            foodCard.TitleControl = Build.Text("FoodTitle", foodCard.CardRoot.transform);
            foodCard.DescControl = Build.Text("FoodDesc", foodCard.CardRoot.transform);
            foodCard.TriviaControl = Build.Text("FoodTrivia", foodCard.transform);
            foodCard.IconControl = Build.Image("FoodIcon", foodCard.CardRoot.transform);
            AddPersistentListener(food.MasterRoot.GetComponent<DataViewAsMaster>().OnSelectChanged, foodCard.Init);

            var can = WikiTab("Perk", content, out var canReward);
            var cans = WikiList<WikiPerkDataAdapter>("PerkList", can.transform, BuildWikiGridEntry<WikiPerkGridItem>("WikiPerk", true));
            cans.Filter = PerkType.Can;
            can.MasterRoot = WikiMaster(cans, true, canReward).gameObject;
            AddPersistentListener(can.MasterRoot.GetComponent<DataViewAsMaster>().OnSelectChanged, PerkCard("Perk", can.transform).Init);

            var hero = WikiTab("Hero", content, out var heroReward);
            var heroEntry = BuildWikiListEntry<WikiHeroListItem, RedDotHero>("WikiHero");
            var heroItem = heroEntry.GetComponent<WikiHeroListItem>();
            heroItem.HeroIconControl = Build.Image("HeroIcon", heroEntry.transform);
            heroItem.HeroBgControl = Build.Image("HeroBg", heroEntry.transform);
            heroEntry.GetComponentInChildren<RedDotHero>(true).Hero = new FlowInput2<StaticDataHero> { Source = heroItem, MemberName = nameof(WikiHeroListItem.Hero) };
            hero.MasterRoot = WikiMaster(WikiList<WikiHeroDataAdapter>("HeroList", hero.transform, heroEntry), false, heroReward).gameObject;
            hero.DetailRoot = WikiPerkDetail(hero, heroReward, PerkType.Tavern, PerkType.Tree);

            var weapon = WikiTab("Weapon", content, out var weaponReward);
            var weaponEntry = BuildWikiListEntry<WikiWeaponListItem, RedDotWeapon>("WikiWeapon");
            var weaponItem = weaponEntry.GetComponent<WikiWeaponListItem>();
            weaponItem.IconControl = Build.Image("WeaponIcon", weaponEntry.transform);
            weaponEntry.GetComponentInChildren<RedDotWeapon>(true).Weapon = new FlowInput2<StaticDataWeapon> { Source = weaponItem, MemberName = nameof(WikiWeaponListItem.Weapon) };
            weapon.MasterRoot = WikiMaster(WikiList<WikiWeaponDataAdapter>("WeaponList", weapon.transform, weaponEntry), false, weaponReward).gameObject;
            weapon.DetailRoot = WikiPerkDetail(weapon, weaponReward, PerkType.Item);

            var dots = new[] { WikiTabRedDot<RedDotAnyFood>("Food", content), WikiTabRedDot<RedDotAnyPerk>("Perk", content) };
            dots[1].GetComponent<RedDotAnyPerk>().Filter = new[] { PerkType.Can };
            wiki.BeforeShowRefresh = new[] { wiki.BeforeShowRefresh[0], food, can, hero, weapon };
            wiki.TabRedDots = new[] { wiki.TabRedDots[0], dots[0], dots[1] };
        }

        /// <summary>A tab: its master-detail controller and the reward its selections collect.</summary>
        static MasterDetailController WikiTab(string name, Transform content, out TriggerRewardOnSelect reward)
        {
            var tab = Build.Child<MasterDetailController>(name + "Tab", content);
            reward = tab.gameObject.AddComponent<TriggerRewardOnSelect>();
            reward.AllowAcquireBing = true;
            return tab;
        }

        /// <summary>An adapter of the data with its view; its entries are the given prefab, each allowed to collect bing.</summary>
        static T WikiList<T>(string name, Transform parent, GameObject entry) where T : Component
        {
            var list = Build.Child<T>(name, parent);
            SetField(list, "EntryPrefab", entry);
            SetField(list, "AllowAcquireBing", true);
            list.gameObject.AddComponent<DataView>().EntryContainer = Build.Go(name + "Entries", list.transform).transform;
            return list;
        }

        /// <summary>
        /// The list as the tab's master: its entries toggles of one group, a selection reported to the
        /// reward. A list with a detail grid selects its first entry at once (which builds the grid); the
        /// others select nothing until the player picks an entry.
        /// </summary>
        static DataViewAsMaster WikiMaster(Component list, bool allowSwitchOff, TriggerRewardOnSelect reward)
        {
            list.gameObject.AddComponent<ToggleGroup>().allowSwitchOff = allowSwitchOff;
            var master = list.gameObject.AddComponent<DataViewAsMaster>();
            master.DataViews = new[] { list.GetComponent<DataView>() };
            master.OnSelectChanged = new UnityEvent<GameObject>();
            AddPersistentListener(master.OnSelectChanged, reward.HandleSelection);
            return master;
        }

        /// <summary>
        /// The selected hero's or weapon's perks, one grid a perk type (the master's selection read by
        /// each); a clicked perk shows on the tab's card and collects its reward.
        /// </summary>
        static GameObject WikiPerkDetail(MasterDetailController tab, TriggerRewardOnSelect reward, params PerkType[] types)
        {
            var detail = Build.Child<DataViewAsDetail>(tab.name.Replace("Tab", "") + "Perks", tab.transform);
            var entry = BuildWikiGridEntry<WikiPerkGridItem>(tab.name.Replace("Tab", "") + "PerkEntry", false);
            detail.DataViews = System.Array.ConvertAll(types, type =>
            {
                var grid = WikiList<WikiPerkDataAdapter>(tab.name.Replace("Tab", "") + type + "Perks", detail.transform, entry);
                grid.Filter = type;
                grid.SelectedMaster = new FlowInput2<GameObject> { Source = tab, MemberName = nameof(MasterDetailController.CurrentMaster) };
                return grid.GetComponent<DataView>();
            });
            detail.OnClickEntry = new UnityEvent<GameObject>();
            AddPersistentListener(detail.OnClickEntry, PerkCard(tab.name.Replace("Tab", ""), tab.transform).Init);
            AddPersistentListener(detail.OnClickEntry, reward.HandleSelection);
            return detail.gameObject;
        }

        /// <summary>A perk's card, its texts named for the tab ("HeroPerkTitle", …).</summary>
        static PerkCardDetailView PerkCard(string prefix, Transform parent)
        {
            var card = Build.Child<PerkCardDetailView>(prefix + "PerkDetail", parent);
            card.CardRoot = Build.Go(prefix + "PerkCard", card.transform);
            card.TitleControl = Build.Text(prefix + "PerkTitle", card.CardRoot.transform);
            card.LevelTextControl = Build.Text(prefix + "PerkLevel", card.CardRoot.transform);
            card.DescControl = Build.Text(prefix + "PerkDesc", card.CardRoot.transform);
            card.TriviaControl = Build.Text(prefix + "PerkTrivia", card.transform);
            card.IconControl = Build.Image(prefix + "PerkIcon", card.CardRoot.transform);
            card.BgControl = Build.Image(prefix + "PerkBg", card.CardRoot.transform);
            return card;
        }

        /// <summary>
        /// A grid entry (a food or a perk): a toggle in a master list, a button in a detail grid; its
        /// mask while unrevealed, icon, corner mark and the bing mark that flies to the HUD.
        /// </summary>
        static GameObject BuildWikiGridEntry<T>(string name, bool toggle) where T : Component
        {
            var go = Prefab(name);
            var item = go.AddComponent<T>();
            SetField(item, "Control", toggle ? go.AddComponent<Toggle>() : go.AddComponent<Button>());
            SetField(item, "RevealMask", Build.Go("RevealMask", go.transform));
            SetField(item, "IconControl", Build.Image("Icon", go.transform));
            SetField(item, "BingMark", Build.Go("BingMark", go.transform).AddComponent<CollectBing>());
            if (item is WikiPerkGridItem perk)
            {
                perk.HeroControl = Build.Image("HeroIcon", go.transform);
                perk.LevelTextControl = Build.Text(name + "Level", go.transform);
            }
            return go;
        }

        /// <summary>A hero's or weapon's entry: a toggle with its title and its red dot of the given kind.</summary>
        static GameObject BuildWikiListEntry<T, TDot>(string name) where T : Component where TDot : Component
        {
            var go = Prefab(name);
            go.AddComponent<Toggle>();
            var item = go.AddComponent<T>();
            SetField(item, "TitleControl", Build.Text(name + "Title", go.transform));
            var dot = WikiTabRedDot<TDot>(name, go.transform);
            SetField(item, "RedDot", dot);
            return go;
        }

        /// <summary>A red dot ("FoodTabRedDot", …): the quests it sums and its badge with the bing count.</summary>
        static WikiRedDot WikiTabRedDot<T>(string name, Transform parent) where T : Component
        {
            var dot = Build.Go(name + "TabRedDot", parent);
            dot.AddComponent<T>();
            var redDot = dot.AddComponent<WikiRedDot>();
            redDot.BadgeRoot = Build.Go("Badge", dot.transform);
            redDot.BadgeTextControl = Build.Text(name + "BadgeText", redDot.BadgeRoot.transform);
            return redDot;
        }
    }
}
