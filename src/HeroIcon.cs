/*
 * Holds an avatar image and its frame for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroIcon : MonoBehaviour
{
    public Image Avatar;
    public Image Frame;
}
