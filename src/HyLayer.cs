/*
 * Layer indices, masks, sorting-layer ids and contact filters, looked up by name once when the
 * class is first used. Each mask shifts 1 by the layer index; for example, layer 9 gives 512.
 */
using UnityEngine;
using UnityEngine.Serialization;

public static class HyLayer
{
    // 公用的
    public static int Layer_HurtBox = LayerMask.NameToLayer("HurtBox");
    /// <summary>
    /// For an undefined name NameToLayer returns -1. C# masks shift counts, so 1 &lt;&lt; -1
    /// evaluates as 1 &lt;&lt; 31.
    /// </summary>
    public static int Layer_PropBox = LayerMask.NameToLayer("PropBox");
    
    // 白鼠踢踏在使用平台
    public static int Layer_NormalPlatform = LayerMask.NameToLayer("NormalPlatform");
    public static int Layer_OneWayPlatform = LayerMask.NameToLayer("OneWayPlatform");
    /// <summary>
    /// Static fields initialize in text order, so each mask must stay below the layer indices it
    /// uses.
    /// </summary>
    public static LayerMask LayerMask_HurtBox    = (LayerMask)(1 << Layer_HurtBox);
    /// <summary>
    /// ORs both platform bits, so casts hit normal and one-way platforms alike.
    /// </summary>
    public static LayerMask LayerMask_Platform    = (LayerMask)((1 << Layer_NormalPlatform) | (1 << Layer_OneWayPlatform));
    public static LayerMask LayerMask_OnlyNormalPlatform    = (LayerMask)(1 << Layer_NormalPlatform);
    public static LayerMask LayerMask_OnlyOneWayPlatform    = (LayerMask)(1 << Layer_OneWayPlatform);
    public static string SortingLayerName_Platform = "Platform";
    public static string SortingLayerName_Between = "Between";
    /// <summary>
    /// The id matches the sorting layer named in SortingLayerName_Platform just above.
    /// </summary>
    public static int SortingLayer_Platform = SortingLayer.NameToID("Platform");
    public static int SortingLayer_Between = SortingLayer.NameToID("Between");
    
    // 花环配置宝箱台
    public static int Layer_FriendPanelTrigger = LayerMask.NameToLayer("FriendPanelTrigger");
    
    /// <summary>
    /// useTriggers is on so trigger colliders on the HurtBox layer are included in casts; the mask
    /// is the same bit as LayerMask_HurtBox.
    /// </summary>
    public static ContactFilter2D HurtBoxLayerMaskCastFilter = new ContactFilter2D()
                                                       {
                                                           useLayerMask = true,
                                                           layerMask = (LayerMask)(1 << Layer_HurtBox),
                                                           useTriggers = true,
                                                       };
    public static ContactFilter2D PropBoxLayerMaskCastFilter = new ContactFilter2D()
                                                               {
                                                                   useLayerMask = true,
                                                                   layerMask = (LayerMask)(1 << Layer_PropBox),
                                                                   useTriggers = true,
                                                               };
}
