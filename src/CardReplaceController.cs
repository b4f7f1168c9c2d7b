/*
 * Holds a container transform for icons and has no behaviour of its own.
 */
using UnityEngine;

[HideMonoScript]
public class CardReplaceController : MonoBehaviour
{
    public Transform IconContainer;
}
