using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The title's slot picker: a "SaveButton" among the title buttons opens the SavePanel modal,
        /// whose OnShow refreshes the four cards spawned from the SaveCard prefab into its container.
        /// </summary>
        static void BuildSavePanel(TitlePanel title, TitleButtonController buttons)
        {
            var modal = title.SavePanel;
            modal.RootGo.SetActive(false);
            modal.OnShow = new UnityEngine.Events.UnityEvent();
            title.UnableBootNotice.OnShow = new UnityEngine.Events.UnityEvent();
            var panel = modal.gameObject.AddComponent<SavePanel>();
            panel.SaveButtonContainer = Build.Go("SaveButtonContainer", modal.RootGo.transform).transform;
            panel.Group = Build.Child<ToggleGroup>("Group", modal.RootGo.transform);
            panel.SaveButtonPrefab = BuildSaveCard();
            UnityEventTools.AddPersistentListener(modal.OnShow, panel.Refresh);

            var open = Build.Button("SaveButton", buttons.transform);
            UnityEventTools.AddPersistentListener(open.onClick, modal.ShowModal);
            buttons.Buttons = buttons.Buttons.Append(open).ToArray();
        }

        /// <summary>
        /// The title's quit: a "QuitButton" among the title buttons opens the QuitPanel modal, whose
        /// "ExitGameButton" quits the game (Escape closes it).
        /// </summary>
        static void BuildQuitPanel(Transform canvas, TitleButtonController buttons)
        {
            var modal = MenuModal("QuitPanel", canvas);
            UnityEventTools.AddPersistentListener(Build.Button("ExitGameButton", modal.RootGo.transform).onClick, modal.ExitGame);
            var open = Build.Button("QuitButton", buttons.transform);
            UnityEventTools.AddPersistentListener(open.onClick, modal.ShowModal);
            buttons.Buttons = buttons.Buttons.Append(open).ToArray();
            buttons.Panels = buttons.Panels.Append(modal).ToArray();
        }

        /// <summary>
        /// One slot card: its toggle picks the slot, the action button migrates or restores, the delete
        /// button counts clicks while highlighted (SelectableHelper).
        /// </summary>
        static GameObject BuildSaveCard()
        {
            var go = Prefab("SaveCard");
            go.AddComponent<SaveCardBlackBoard>();
            var card = Build.AddFilled<SaveCardInitializer>(go);
            go.AddComponent<SaveCardName>();
            UnityEventTools.AddPersistentListener(card.CardToggle.onValueChanged, card.HandleCardToggle);
            UnityEventTools.AddPersistentListener(card.ActionButton.onClick, card.HandleActionButton);
            UnityEventTools.AddPersistentListener(card.DeleteButton.onClick, card.HandleDeleteButton);
            var highlight = card.DeleteButton.gameObject.AddComponent<SelectableHelper>();
            highlight.OnHighlightChanged = new UnityEngine.Events.UnityEvent<bool>();
            UnityEventTools.AddPersistentListener(highlight.OnHighlightChanged, card.HandleDeleteButtonHighlightChanged);
            return go;
        }
    }

    /// <summary>
    /// The start's stand-in for pointing at a card on screen: "click" finds objects by name, so each
    /// spawned card and its controls take the slot index as a suffix (SaveCard2, DeleteButton2, …).
    /// </summary>
    public class SaveCardName : MonoBehaviour
    {
        void Start()
        {
            var index = GetComponent<SaveCardBlackBoard>().SlotIndex;
            var card = GetComponent<SaveCardInitializer>();
            name = "SaveCard" + index;
            card.CardToggle.name = "CardToggle" + index;
            card.ActionButton.name = "ActionButton" + index;
            card.DeleteButton.name = "DeleteButton" + index;
        }
    }
}
