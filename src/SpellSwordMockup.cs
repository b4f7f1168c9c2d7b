/*
 * Attack logs a warning and destroys its own GameObject.
 */
using UnityEngine;

public class SpellSwordMockup : MonoBehaviour
{
    public void Attack()
    {
        Debug.LogWarning("此处应该让小箭改变到追踪状态");
        
        Destroy(gameObject);
    }
}
