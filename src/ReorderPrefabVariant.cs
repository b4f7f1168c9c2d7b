/*
 * Records the children's hierarchy order into a read-only serialized list, for use as a one-off
 * editor tool.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 作为工具，只需要执行一次
/// </summary>
public class ReorderPrefabVariant : MonoBehaviour
{
    [SerializeField] 
    [ReadOnly]
    private List<Transform> Children;
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the Inspector.
    /// </summary>
    private void Reset()
    {
        var trans = transform;
        Children = new List<Transform>();
        for (int i = 0; i < trans.childCount; i++)
        {
            Children.Add(trans.GetChild(i));
        }
    }

    private void Confirm()
    {
        
    }
}
