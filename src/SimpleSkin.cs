/*
 * Switches between skins, each a group of GameObjects, by activating only the group at the chosen
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace

public class SimpleSkin : MonoBehaviour
{
    public List<Skin> AllSkin;

    public void ChangeSkin(int skinIndex)
    {
        // An out-of-range index disables every group. An object listed in two groups ends in the
        // state set by the later group.
        for (var i = 0; i < AllSkin.Count; i++)
        {
            AllSkin[i].SetEnable(i == skinIndex);
        }
    }

    [System.Serializable]
    public class Skin
    {
        public GameObject[] AllGo;

        public void SetEnable(bool b)
        {
            foreach (var o in AllGo)
            {
                o.SetActive(b);
            }
        }
    }
}
