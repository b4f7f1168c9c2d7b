/*
 * Activates or deactivates one GameObject.
 */
using UnityEngine;

public class RlSetGameObjectActive : MonoBehaviour
{
    public GameObject ToBeSet;
    public bool Active;

    public void Execute()
    {
        ToBeSet.SetActive(Active);
    }
}
