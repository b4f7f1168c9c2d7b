using System;
using System.Collections.Generic;
using ALRARO.VeldaRia;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Gives go a ReferenceBlackBoard holding these key → object pairs, as the prefab's inspector does.
        /// </summary>
        public static ReferenceBlackBoard Blackboard(GameObject go, params (string Key, UnityEngine.Object Value)[] pairs)
        {
            var board = go.GetComponent<ReferenceBlackBoard>() ?? go.AddComponent<ReferenceBlackBoard>();
            Type pairType = typeof(ReferenceBlackBoard).GetNestedType("Pair", System.Reflection.BindingFlags.NonPublic);
            Array array = Array.CreateInstance(pairType, pairs.Length);
            for (int i = 0; i < pairs.Length; i++)
            {
                object pair = Activator.CreateInstance(pairType, true);
                pairType.GetField("Key").SetValue(pair, pairs[i].Key);
                pairType.GetField("Value").SetValue(pair, pairs[i].Value);
                array.SetValue(pair, i);
            }
            SetField(board, "Pairs", array);
            return board;
        }

        /// <summary>
        /// The HUD's widget group: the ult bar, the can slots, the two perk rows and the three moving
        /// widgets; art blank, key labels read from the player's actions.
        /// </summary>
        static HyUiWidgets BuildWidgets(Transform canvas)
        {
            // The player's own actions, whose saved overrides the labels show.
            InputActionAsset actions = HyInputManager.Instance.GetComponent<PlayerInput>().actions;
            InputActionReference Action(string name) => InputActionReference.Create(actions.FindAction(name));

            var widgets = Build.Child<HyUiWidgets>("HyUiWidgets", canvas);
            widgets.gameObject.AddComponent<CanvasGroup>();
            Build.Fill(widgets);

            widgets.UltUi = Build.Child<_VeldaRia.Scripts.UiGpBar>("UltUi", widgets.transform);
            Build.Fill(widgets.UltUi);
            widgets.UltUi.InputAction = Action("ActionUlt");

            widgets.CanUi = Build.Child<CanWidget>("CanUi", widgets.transform);
            Build.Fill(widgets.CanUi);
            widgets.CanUi.SlotPrefab = BuildCanSlot();
            widgets.CanUi.InputActionCan = new[] { Action("ActionCan1"), Action("ActionCan2"), Action("ActionCan3"), Action("ActionCan4") };

            widgets.TavernTreePerkWidget = PerkRow("TavernTreePerkWidget", widgets.transform, PerkType.Tavern, PerkType.Tree, PerkType.Ult);
            widgets.ItemPerkWidget = PerkRow("ItemPerkWidget", widgets.transform, PerkType.Item);

            widgets.Skill = new HyUiWidgets.Wrapper { Ui = Build.Child<RectTransform>("Skill", widgets.transform) };
            widgets.HpBar = new HyUiWidgets.Wrapper { Ui = Build.Child<RectTransform>("HpBar", widgets.transform) };
            BuildBuffWidget(widgets.HpBar.Ui);
            BuildHpBar(widgets.HpBar.Ui);
            widgets.WeaponWidget = new HyUiWidgets.Wrapper { Ui = Build.Child<RectTransform>("WeaponWidget", widgets.transform) };
            FitWidgetsForFight(widgets);
            return widgets;
        }

        static PerkWidget PerkRow(string name, Transform parent, params PerkType[] concerned)
        {
            var row = Build.Child<PerkWidget>(name, parent);
            row.gameObject.AddComponent<CanvasGroup>();
            row.ConcernedPerk = new List<PerkType>(concerned);
            row.IconPrefab = PerkIconPrefab;
            return row;
        }

        /// <summary>One can slot: its key label, icon and button group, named on its blackboard.</summary>
        static GameObject BuildCanSlot()
        {
            var go = Prefab("CanSlot");
            var label = Build.Text("ButtonLabel", go.transform);
            var icon = Build.Image("Icon", go.transform);
            var cg = Build.Group("ButtonCg", go.transform);
            Blackboard(go, ("ButtonLabel", label), ("Icon", icon), ("ButtonCg", cg));
            return go;
        }

        static GameObject s_CampNear;

        /// <summary>A vendor's near campsite (blank): the lobby turns on the tavern's and the progress vendor's.</summary>
        static GameObject CampNear => s_CampNear ? s_CampNear : s_CampNear = BuildCampNear();

        static GameObject BuildCampNear()
        {
            var go = Prefab("FriendCampNear");
            go.AddComponent<FriendCampNear>();
            return go;
        }

        /// <summary>
        /// FriendManager's vendors: one blank Friend prefab per field, with a near campsite (no pawn or panel).
        /// </summary>
        static void FillFriends(FriendManager friends)
        {
            foreach (var f in typeof(FriendManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (f.FieldType == typeof(Friend))
                {
                    var friend = Prefab(f.Name).AddComponent<Friend>();
                    friend.FriendCampNearPrefab = CampNear;
                    f.SetValue(friends, friend);
                }
            }
        }
    }
}
