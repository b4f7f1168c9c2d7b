/*
 * Destroys every child of a transform except an optional bypass child. It uses deferred Destroy in
 * play mode and DestroyImmediate otherwise.
 */
using UnityEngine;

public static class GameObjectUtil
{
    public static void DestroyChildren(this Transform root, Transform bypass = null)
    {
        if (Application.isPlaying)
        {
            foreach (Transform child in root)
            {
                if (child == bypass)
                    continue;
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        else
        {
            // DestroyImmediate shifts the remaining children down, so i advances only past the
            // bypass child.
            int i = 0;
            while (root.childCount > i)
            {
                Transform child = root.GetChild(i);
                if (child == bypass)
                {
                    ++i;
                    continue;
                }
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
    }
}
