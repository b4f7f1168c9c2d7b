/*
 * Refills its transform with ItemCount empty RectTransforms, each the size of Item, while keeping
 * DoNotDestroy, so the button stretches over that many slots.
 */
using UnityEngine;

public class LockButtonLongBar : MonoBehaviour
{
    public RectTransform Item;

    public Transform DoNotDestroy;

    public int ItemCount = 3;

    public void Refresh()
    {
        GameObjectUtil.DestroyChildren(transform, DoNotDestroy);

        for (var i = 0; i < ItemCount; i++)
        {
            GameObject instantiateUiObject = new GameObject();
            instantiateUiObject.transform.SetParent(transform);
            instantiateUiObject.transform.localScale = Vector3.one;
            instantiateUiObject.AddComponent<RectTransform>().sizeDelta = Item.sizeDelta;
        }
    }
}
