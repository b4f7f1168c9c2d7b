/*
 * Before each render, and once in Awake, reads the global ambient color for Type, pulls it toward
 * white by AmbientFactor01 (0 gives plain white), and hands it to the sibling setter as the
 * _AmbientColor multiplier.
 */
using UnityEngine;

[RequireComponent(typeof(AlraroRenderDataSetter))]
public class AlraroAmbientColorRenderer : MonoBehaviour
{
    private AlraroRenderDataSetter _setter;
    public AmbientColorType Type;
    [Range(0, 1)]
    public float AmbientFactor01 = 1f;

    
    private void Awake()
    {
        _setter = GetComponent<AlraroRenderDataSetter>();
        OnWillRenderObject();
    }

    private void OnWillRenderObject()
    {
        var ambientColor = AlraroInkGlobal.Instance.GetCurrentAmbientColor(Type);
        
        ambientColor = Color.Lerp(Color.white, ambientColor, AmbientFactor01);
        
    
        _setter.SetRuntimeMultiplier("_AmbientColor", ambientColor);
    }
}
