/*
 * Works out the world points that the boss's shared skills aim for. The ice-bullet and HouTou
 * points follow the HuangLaoBing's center, with the height clamped between a floor and Ceil. The
 * Rasengan point is fixed, and the spark point is the ground found by a downward raycast under the
 * boss.
 */
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 存储第一、二、三阶段共有的技能可施放的导航点
/// </summary>
public class FinalBossPhase1 : MonoBehaviour
{
    public Vector2 HouTouOffset;

    private const float Ceil = 10f;
    public Vector2 GetIceBulletNavigationPoint()
    {
        var hyPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
        var result = hyPos;
        
        // Keeps the height within 4..Ceil: a HuangLaoBing center at y = 1 gives y = 4, and one at
        // y = 12 gives y = 10, while x is left unchanged.
        result.y = Mathf.Clamp(result.y, 4f, Ceil);
        return result;
    }

    public Vector2 GetHouTouNavigationPoint()
    {
        var hyPos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
        var result = hyPos + HouTouOffset;

        result.y = Mathf.Clamp(result.y, 6f, Ceil);
        return result;
    }

    public Vector2 GetRasenganNavigationPoint()
    {
        var hyPos = new Vector2(0f, 8f);
        return hyPos;
    }

    public float RasengaMoveDistance = 8f;
    
    public Vector2 GetHouTouSparkPoint()
    {
        var bossPos = (Vector2)transform.position + Vector2.up * 5f;
        var layerMask = LayerMask.GetMask("NormalPlatform");
        // The ray starts 5 units above the boss and only hits NormalPlatform colliders; with no
        // hit within 200 units, the returned point is the default zero vector.
        var hit = Physics2D.Raycast(bossPos, Vector2.down, 200f, layerMask);
        return hit.point;
    }
}
