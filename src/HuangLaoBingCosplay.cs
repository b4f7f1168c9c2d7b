/*
 * Swaps the character's costume sprites and mount by name from a serialized table, and creates the
 * physics scarf once in Awake. Change hides every mount child, shows the chosen entry's mount if
 * it has one, and passes the entry's rotate transform to the presentation component.
 */
using System;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class HuangLaoBingCosplay : MonoBehaviour
{
    [Serializable]
    public class Wrapper
    {
        public string CosplayName;
        public Sprite Hat;
        public Sprite Head;
        public Sprite Scarf;
        public Sprite Cape;
        public Sprite Cloth;
        public Transform MountTrans;
        public Transform MountRotateTrans;
    }

    public Wrapper[] All;
    public Transform ScarfRoot;
    public Transform ScarfTail;
    public SpriteRenderer HatRenderer;
    public SpriteRenderer HeadRenderer;
    public SpriteRenderer ClothRenderer;
    public SpriteRenderer ScarfRenderer;
    public Transform MountRoot;
    public GameObject ScarfPrefab;
    public ScarfPhysics Scarf;
    private HuangLaoBingPresentation _hlbPresentation;
    private void Awake()
    {
        // Instantiated without a parent and attached to the root and tail transforms through
        // Initialize.
        GameObject scarfObj = UnityEngine.Object.Instantiate(ScarfPrefab);
        Scarf = scarfObj.GetComponent<ScarfPhysics>();
        Scarf.Initialize(ScarfRoot, ScarfTail);
        _hlbPresentation = GetComponent<HuangLaoBingPresentation>();
    }

    public void Change(string costumeKey)
    {
        // An exact name match is required, and First throws InvalidOperationException when no
        // entry matches.
        var wrapper = All.First(item => item.CosplayName == costumeKey);
        if (Scarf)
        {
            Scarf.SetSprite(wrapper.Cape);
        }
        HatRenderer.sprite = wrapper.Hat;
        HeadRenderer.sprite = wrapper.Head;
        ClothRenderer.sprite = wrapper.Cloth;
        ScarfRenderer.sprite = wrapper.Scarf;

        // The ride transform is cleared before the mounts are hidden, and it ends up null when the
        // entry defines no rotate transform.
        _hlbPresentation.RideRotateTrans = null;
        foreach (Transform child in MountRoot)
        {
            child.gameObject.SetActive(false);
        }
        if (wrapper.MountTrans != null)
        {
            wrapper.MountTrans.gameObject.SetActive(true);
        }

        _hlbPresentation.RideRotateTrans = wrapper.MountRotateTrans;
    }
}
