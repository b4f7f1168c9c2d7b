/*
 * While TurnOn is set, each frame overwrites the current HP with HpRatio × MaxHp, truncated; e.g.
 * 0.5 of 7 gives 3.
 */
using UnityEngine;

/// <summary>
/// 调试用血量脚本：开启后按比例持续设置当前血量
/// </summary>
public class DebugHealth : MonoBehaviour
{
    [Range(0,1)] public float HpRatio = 1f;
    public bool TurnOn;

    private ActorComponentHp _acHp;
    private void Awake()
    {
        _acHp = GetComponent<ActorComponentHp>();
    }

    private void Update()
    {
        if (TurnOn)
        {
            int hp = (int) (HpRatio * _acHp.MaxHp);
            _acHp.ManuallySetCurrentHp(hp);
        }
    }
}
