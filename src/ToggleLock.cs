/*
 * Switches a toggle between its locked and unlocked looks. SetLock either shows the lock objects,
 * hides the unlock objects and disables interaction, or does the reverse. The Toggle is fetched in
 * Awake, so SetLock relies on a Toggle on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleLock : MonoBehaviour
{
    public GameObject[] UnlockGoArr;
    public GameObject[] LockGoArr;
    
    private Toggle _toggle;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
    }

    public void SetLock(bool isLock)
    {
        foreach (GameObject go in UnlockGoArr)
        {
            go.SetActive(!isLock);
        }
        
        foreach (GameObject go in LockGoArr)
        {
            go.SetActive(isLock);
        }
        
        _toggle.interactable = !isLock;
    }

    private void Test(bool isLock)
    {
        _toggle = GetComponent<Toggle>();
        SetLock(isLock);
    }
}
