using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The tree vendor (FriendType.TreeMan, after a tree node): its figure and a TreePanel that
        /// deals two of the tree perks not yet owned (and the ult card while the perk points are
        /// short of their max), with the item shop's card and panel FSMs.
        /// </summary>
        static void FillTree(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Tree");
            var go = BuildPanel("Tree");
            var tree = go.AddComponent<TreePanel>();
            tree.MutualCardPrefab = BuildPerkCard<CardRerollPerk>("TreeCard");
            // The ult card's reroll is a perk card's too (CardRerollPerk), whose part TreePanel hides.
            tree.UltCardPrefab = BuildPerkCard<CardRerollPerk>("UltCard");
            AddCardPanelFsm(go, o => o.GetComponent<TreePanel>().RefreshCards(), o => o.GetComponent<TreePanel>().HandleCardLogic());
            friend.FriendPanelPrefab = go;
        }
    }

    public static partial class Data
    {
        /// <summary>A tree perk (the tree vendor's deck), 5 coins.</summary>
        static StaticDataPerk TreePerk(int id)
        {
            var perk = Perk(id, PerkType.Tree);
            perk.Price = 5;
            return perk;
        }
    }
}
