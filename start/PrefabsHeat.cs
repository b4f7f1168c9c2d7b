using UnityEngine;
using UnityEngine.Events;
using static UnityEditor.Events.UnityEventTools;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The difficulty page's heat levels: one stepper a heat money (PaginatorHeat reads the level off the
        /// money and HeatSystem's table of that name, Paginator shows the table's value at that level and
        /// steps it), and the extra bing the chosen levels bring (HeatTextMoreBing, refreshed at each step).
        /// </summary>
        static void BuildHeatLevels(Transform page)
        {
            var moreBing = Build.Child<HeatTextMoreBing>("HeatMoreBing", page);
            moreBing.TextControl = Build.Text("HeatMoreBingText", moreBing.transform);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatBlackFire, "BlackFireRatioAdd", true);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatEnemyCount, "EnemyCountAddPercent", true);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatHp, "EnemyHpAddPercent", true);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatEnemyDamage, "EnemyDamage", true);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatProBoss, "ProBoss", false);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatWbBoss, "WbWithBoss", false);
            HeatRow(page, moreBing, StaticDataPkMoney.HeatExecuteInjury, "ExecuteInjury", false);
        }

        /// <summary>A heat level's row, named for its money ("HeatHp", its "HeatHpPrev", "HeatHpNext", "HeatHpLabel").</summary>
        static void HeatRow(Transform page, HeatTextMoreBing moreBing, int moneyId, string table, bool percentage)
        {
            var money = DataStoreMoneyAsset(moneyId);
            var row = Build.Go(money.MoneyKey, page);
            var heat = row.AddComponent<PaginatorHeat>();
            heat.MoneyData = money;
            heat.ArrayFieldName = table;
            var paginator = row.AddComponent<Paginator>();
            paginator.ArraySource = new FlowInput2<float[]> { Source = heat, MemberName = nameof(PaginatorHeat.GetArray) };
            paginator.IndexSource = new FlowInput2<int> { Source = heat, MemberName = nameof(PaginatorHeat.GetIndex) };
            paginator.Percentage = percentage;
            paginator.LabelControl = Build.Text(money.MoneyKey + "Label", row.transform);
            paginator.PrevButton = Build.Button(money.MoneyKey + "Prev", row.transform);
            paginator.NextButton = Build.Button(money.MoneyKey + "Next", row.transform);
            AddIntPersistentListener(paginator.PrevButton.onClick, paginator.HandleButton, -1);
            AddIntPersistentListener(paginator.NextButton.onClick, paginator.HandleButton, 1);
            paginator.OnValueChanged = new UnityEvent<int>();
            AddPersistentListener(paginator.OnValueChanged, heat.SetIndex);
            AddVoidPersistentListener(paginator.OnValueChanged, moreBing.Refresh);
        }

        /// <summary>The heat run's timer on the HUD: its root, the elapsed time and the best time.</summary>
        static void BuildBestTimeWidget(Transform canvas)
        {
            var widget = Build.Child<BestTimeWidget>("BestTimeWidget", canvas);
            widget.RootGo = Build.Go("Root", widget.transform);
            widget.TimeControl = Build.Text("TimerText", widget.RootGo.transform);
            widget.BestTimeControl = Build.Text("BestTimeText", widget.RootGo.transform);
        }
    }
}
