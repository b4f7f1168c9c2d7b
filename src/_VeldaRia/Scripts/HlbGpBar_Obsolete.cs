/*
 * An empty MonoBehaviour class that declares no fields, methods or behaviour.
 */
using EvroVel.Tool;
using BigMarch.TweenExtension;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace _VeldaRia.Scripts
{
    public class HlbGpBar_Obsolete : MonoBehaviour
    {
    }
}
