/*
 * Keeps the object alive across scene loads, first moving it to the scene root, since only root
 * objects can be kept.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        if (transform.parent != null)
        {
            Debug.LogWarning("对子物体 DontDestroyOnLoad。移到场景根上", gameObject);
            transform.SetParent(null);
        }

        DontDestroyOnLoad(gameObject);
    }
}
