/*
 * Only holds a HyLocalizationStyle set in the inspector; it has no behaviour.
 */
using UnityEngine;

public class LocalizationStyleFix : MonoBehaviour
{
    public HyLocalizationStyle Style;
}
