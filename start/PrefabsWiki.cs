using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEditor.Events.UnityEventTools;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The wiki vendor's panel: the enemy tab (a master list of enemies, one toggle entry each, and
        /// its detail view) whose selection collects a revealed enemy's wiki reward, and the tab's red
        /// dot counting the bing waiting.
        /// </summary>
        static GameObject BuildWikiPanel()
        {
            var friendPanel = FriendPanelRoot("WikiPanel");
            var content = friendPanel.PanelCg.transform;
            var wiki = friendPanel.gameObject.AddComponent<FriendWikiPanel>();

            var tab = Build.Child<MasterDetailController>("EnemyTab", content);
            var list = Build.Go("EnemyList", tab.transform);
            // Nothing is selected until the player picks an entry (the entries get their data after
            // the master's Init selects).
            list.AddComponent<ToggleGroup>().allowSwitchOff = true;
            var adapter = list.AddComponent<WikiEnemyDataAdapter>();
            adapter.AllowAcquireBing = true;
            adapter.EntryPrefab = BuildWikiEnemyEntry();
            var view = list.AddComponent<DataView>();
            view.EntryContainer = Build.Go("Entries", list.transform).transform;
            var master = list.AddComponent<DataViewAsMaster>();
            master.DataViews = new[] { view };
            master.OnSelectChanged = new UnityEvent<GameObject>();
            var reward = list.AddComponent<TriggerRewardOnSelect>();
            reward.AllowAcquireBing = true;
            AddPersistentListener(master.OnSelectChanged, reward.HandleSelection);
            tab.MasterRoot = list;
            var detail = Build.Go("EnemyDetail", tab.transform);
            var detailView = detail.AddComponent<WikiEnemyDetailView>();
            detailView.TitleControl = Build.Text("EnemyTitle", detail.transform);
            detailView.DescControl = Build.Text("EnemyDesc", detail.transform);
            detailView.TriviaControl = Build.Text("EnemyTrivia", detail.transform);
            detailView.TagControl = Build.Text("EnemyTags", detail.transform);
            detailView.CounterControl = Build.Text("EnemyKills", detail.transform);
            detailView.PortraitControl = Build.Image("EnemyPortrait", detail.transform);
            tab.DetailRoot = detail;

            var dot = Build.Go("EnemyTabRedDot", content);
            dot.AddComponent<RedDotAnyEnemy>();
            var redDot = dot.AddComponent<WikiRedDot>();
            redDot.BadgeRoot = Build.Go("Badge", dot.transform);
            redDot.BadgeTextControl = Build.Text("BadgeText", redDot.BadgeRoot.transform);

            wiki.BeforeShowRefresh = new[] { tab };
            wiki.TabRedDots = new[] { redDot };
            BuildWikiTabs(content, wiki);
            return friendPanel.gameObject;
        }

        /// <summary>One enemy's entry: a toggle with its title and the bing mark that flies to the HUD.</summary>
        static GameObject BuildWikiEnemyEntry()
        {
            var go = Prefab("WikiEnemy");
            go.AddComponent<Toggle>();
            var item = go.AddComponent<WikiEnemyListItem>();
            item.TitleControl = Build.Text("WikiEnemyTitle", go.transform);
            item.BingMark = Build.Go("BingMark", go.transform).AddComponent<CollectBing>();
            return go;
        }
    }
}
