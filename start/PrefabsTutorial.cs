using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The lobby's checklist (LobbyTutorial, toggled with Tab): the Tab hint, the group of step rows
        /// and the row template (a tick toggle and the step's text); the base steps move and jump,
        /// each done at its event while the list is shown. The steps carry no text key (the text table holds none for them).
        /// </summary>
        static void BuildLobbyTutorial(Transform stage)
        {
            var actions = Scenes.LoadActions();
            var lib = EventChannelBus.Lib;
            var go = Build.Go("LobbyTutorial", stage);
            go.AddComponent<RectTransform>();
            go.AddComponent<CanvasGroup>();
            var tutorial = go.AddComponent<LobbyTutorial>();
            tutorial.TabPart = Build.Child<RectTransform>("TabPart", go.transform);
            tutorial.TabPart.gameObject.AddComponent<CanvasGroup>();
            tutorial.Group = Build.Child<RectTransform>("Steps", go.transform);

            var row = Build.Go("TutorialStep", go.transform, false);
            var step = row.AddComponent<LobbyTutorialStep>();
            step.Tmp = Build.Text("StepText", row.transform);
            step.CanvasGroup = row.AddComponent<CanvasGroup>();
            step.Toggle = Build.Child<Toggle>("Tick", row.transform);
            tutorial.StepTemplate = row;

            tutorial.BasePack = new LobbyTutorial.StepPack
            {
                StepArr = new[]
                {
                    TutorialStep(lib.OnHlbMoveHorizontal, actions, "Move"),
                    TutorialStep(lib.OnHlbJumpBase, actions, "Jump"),
                },
            };
            tutorial.WeaponPack = new LobbyTutorial.StepPack[0];
        }

        /// <summary>
        /// A pack a weapon of the data (LobbyTutorial looks one up at each weapon change): the primary
        /// attack's step of the weapon's prefab; a weapon whose attack raises no tutorial event has none.
        /// </summary>
        static void FillLobbyTutorialPacks()
        {
            var actions = Scenes.LoadActions();
            var lib = EventChannelBus.Lib;
            var tutorial = LobbyStage.GetComponentInChildren<LobbyTutorial>(true);
            tutorial.WeaponPack = Resources.LoadAll<StaticDataWeapon>("StaticDataWeapon").Select(weapon => new LobbyTutorial.StepPack
            {
                WeaponData = weapon,
                StepArr = weapon.WeaponPrefab == WeaponQiang ? new[] { TutorialStep(lib.OnHlbSkillQiangPrimary, actions, "ActionBase") }
                    : weapon.WeaponPrefab == WeaponBow ? new[] { TutorialStep(lib.OnHlbSkillBowPrimary, actions, "ActionBase") }
                    : weapon.WeaponPrefab == WeaponAxe ? new[] { TutorialStep(lib.OnHlbSkillAxePrimary, actions, "ActionBase") }
                    : weapon.WeaponPrefab == WeaponQin ? new[] { TutorialStep(lib.OnHlbSkillQinPrimary, actions, "ActionBase") }
                    : new LobbyTutorial.Step[0],
            }).ToArray();
        }

        static LobbyTutorial.Step TutorialStep(EventChannelSO channel, InputActionAsset actions, string action) => new LobbyTutorial.Step
        {
            LocalizationKey = "",
            EventSO = channel,
            InputAction = InputActionReference.Create(actions.FindAction(action)),
        };
    }
}
