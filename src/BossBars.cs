/*
 * Boss health bar UI that starts hidden and listens on the event bus. A boss-hello event binds it
 * to the announced enemy's hp and NanShou components, sets the localized title and shows the bar;
 * a boss-bye event hides it. Each frame the fill width tracks the hp ratio, a middle bar trails
 * behind the fill, and NpFill shows CurrentNp as a share of MaxHp.
 */
using SeltaLor.EventChannelBus;
using TMPro;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine.UI;

public class BossBars : MonoBehaviour
{
    public TextMeshProUGUI TextControl;
    public RectTransform MiddleTransform;
    public RectTransform FillTransform;
    public Image NpFill;
    
    private ActorComponentHp _acHp;
    private ActorComponentNanShou _acNanShou;
    private float _lastMiddleSameTime;

    void Awake()
    {
        EventChannelBus.Lib.OnBossHello.AddListener(OnBossHello);
        EventChannelBus.Lib.OnBossBye.AddListener(OnBossBye);
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        EventChannelBus.Lib.OnBossHello.RemoveListener(OnBossHello);
        EventChannelBus.Lib.OnBossBye.RemoveListener(OnBossBye);
    }

    void Update()
    {
        // Nothing updates until a boss has been bound by OnBossHello.
        if (!_acHp) return;
        var panelSize = ((RectTransform)transform).sizeDelta;

        var fillSize = FillTransform.sizeDelta;
        fillSize.x = _acHp.HpRatio01 * panelSize.x;
        FillTransform.sizeDelta = fillSize;

        // When hp drops, the middle bar lags: it waits 0.5 seconds after it last matched the fill,
        // then shrinks at 30 units per second, so a drop from 300 to 240 wide takes 0.5 plus 2
        // seconds to catch up.
        if (MiddleTransform.sizeDelta.x > FillTransform.sizeDelta.x)
        {
            //停顿一下啊
            if (WbtTree.GeneralTimeSinceLoad - _lastMiddleSameTime > 0.5f)
            {
                MiddleTransform.sizeDelta = Vector2.MoveTowards(MiddleTransform.sizeDelta, FillTransform.sizeDelta,
                    30 * WbtTree.GeneralDeltaTime);
            }
        }
        else
        {
            // If the fill is equal or wider, the middle bar snaps to it and the pause timer
            // restarts.
            MiddleTransform.sizeDelta = FillTransform.sizeDelta;
            _lastMiddleSameTime = WbtTree.GeneralTimeSinceLoad;
        }

        NpFill.fillAmount = 1f * _acNanShou.CurrentNp / _acHp.MaxHp;
    }

    void OnBossHello(EventChannelSO eventChannelSO)
    {
        ActorComponentEnemy acEnemy = eventChannelSO.GetParaValueByKey<ActorComponentEnemy>("enemy");
        // Enemies without EnemyData are skipped with a warning, and the bar stays unbound and
        // hidden.
        if (!acEnemy.EnemyData)
        {
            Debug.LogWarning($"{acEnemy.gameObject} 不是 Spawn 出来的，不会关联 Boss Hp Bar",acEnemy);
            return;
        }

        _acHp = acEnemy.GetComponent<ActorComponentHp>();
        StaticDataEnemy enemyData = DataStoreEnemy.GetEnemy(acEnemy.EnemyData.EnemyKey);
        LocalizationManager.Apply(TextControl,enemyData.TitleKey);
        gameObject.SetActive(true);
        _acNanShou = acEnemy.GetComponent<ActorComponentNanShou>();
    }

    void OnBossBye(EventChannelSO eventChannelSO)
    {
        gameObject.SetActive(false);
    }
}
