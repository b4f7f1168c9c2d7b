/*
 * Resets the object's world rotation to identity after every Update, in edit mode too.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[ExecuteInEditMode]
public class KeepWorldRotationIdentity : MonoBehaviour
{
    private void LateUpdate()
    {
        transform.rotation = Quaternion.identity;
    }
}
