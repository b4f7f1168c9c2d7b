using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The costume vendor's panel: one toggle icon per costume in a group, the selected costume's
        /// texts, and the two persona slots (the first is what the hero wears); the hero gets a look
        /// for each costume.
        /// </summary>
        static GameObject BuildCosplayPanel()
        {
            var friendPanel = FriendPanelRoot("CosplayPanel");
            var content = friendPanel.PanelCg.transform;
            var panel = friendPanel.gameObject.AddComponent<CosplayPanel>();
            panel.IconPrefab = BuildCostumeIcon();
            panel.IconContainer = Build.Go("CostumeIcons", content).transform;
            panel.Group = panel.IconContainer.gameObject.AddComponent<ToggleGroup>();
            panel.PersonaPanel = Build.Child<PersonaPanel>("PersonaPanel", content);
            panel.PersonaPanel.Slots = new[] { PersonaSlot("PersonaSlot1", panel.PersonaPanel.transform), PersonaSlot("PersonaSlot2", panel.PersonaPanel.transform) };
            // The unlock and upgrade buttons (their labels show the token price) and the lock's ceremony.
            // (unlock under the locked costume's texts, upgrade under the open one's).
            panel.NormalGo = Build.Go("NormalGo", content);
            panel.NotReadyGo = Build.Go("NotReadyGo", content);
            panel.UnlockButtonGo = ButtonTo("UnlockButton", panel.NotReadyGo.transform, panel.HandleUnlock).gameObject;
            panel.UnlockButtonTextControl = Build.Text("UnlockLabel", panel.UnlockButtonGo.transform);
            panel.UpgradeButtonGo = ButtonTo("UpgradeButton", panel.NormalGo.transform, panel.HandleUpgrade).gameObject;
            panel.UpgradeButtonTextControl = Build.Text("UpgradeLabel", panel.UpgradeButtonGo.transform);
            var ceremony = friendPanel.gameObject.AddComponent<CeremonyClickLock>();
            ceremony.PanelMaskCanvasGroup = Build.Group("CeremonyMask", content, false);
            panel.Ceremony = ceremony;
            // The second slot is locked (System_Persona2) and paid for with tokens through the same ceremony.
            panel.PersonaPanel.Slots[1].RequireUnlock = Data.LockPersona2;
            foreach (var slot in panel.PersonaPanel.Slots)
            {
                slot.Ceremony = ceremony;
            }
            Build.Fill(panel);

            var cosplay = Hero.GetComponent<HuangLaoBingCosplay>();
            cosplay.All = cosplay.All.Concat(Resources.LoadAll<StaticDataCostume>("StaticDataCostume").Where(c => cosplay.All.All(w => w.CosplayName != c.CostumeKey))
                .Select(c => new HuangLaoBingCosplay.Wrapper { CosplayName = c.CostumeKey })).ToArray();
            return friendPanel.gameObject;
        }

        static UiPersonaSlot PersonaSlot(string name, Transform parent)
        {
            var slot = Build.Child<UiPersonaSlot>(name, parent);
            // The pay button shows with the locked slot's parts.
            slot.GameObjectLocked = Build.Go("GameObjectLocked", slot.transform);
            slot.ButtonPayToken = ButtonTo("ButtonPayToken", slot.GameObjectLocked.transform, slot.HandleClickPayToken).gameObject;
            Build.Fill(slot);
            slot.LabelTitleKey = "persona_slot_title";
            slot.LabelDescKey = "persona_slot_desc";
            slot.Toggle.onValueChanged = new Toggle.ToggleEvent();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(slot.Toggle.onValueChanged, slot.HandleToggleChanged);
            return slot;
        }

        /// <summary>A costume's icon: a toggle with its image, unrevealed cover and persona label.</summary>
        static GameObject BuildCostumeIcon()
        {
            var go = Prefab("CostumeIcon");
            go.AddComponent<Toggle>();
            Build.AddFilled<CostumeIcon>(go);
            return go;
        }
    }
}
