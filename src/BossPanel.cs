/*
 * Full-screen boss banners played by two coroutines. BossHello fills three localized lines, using
 * per-enemy override keys or default keys, and stamps them in one after another over a faded-in
 * background. BossBye stamps a single victory line. Each stamp goes through Popup, which fades a
 * group in, shakes the UI, plays a stamp sound and leaves behind an expanding copy of the group;
 * the copies are destroyed when the sequence ends. All timing uses the Moment time scale, and the
 * _showingHello and _showingBye flags reject a second request of the same kind while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HyE;
using UnityEngine;
using UnityEngine.UI;
using ALRARO;
using static ALRARO.WbtDOTween;
using static ALRARO.WbtTree;
using ALRARO.VeldaRia;

public class BossPanel : MonoBehaviour
{
    /// <summary>
    /// Durations below are in seconds on the Moment time scale.
    /// </summary>
    const float BlackFadeInDuration = 0.15f;
    const float StampDuration = 0.5f;
    const float StampDurationFast = 0.2f;
    const float DurationStay = 1.2f;
    const float DurationOut = 1f;

    public GameObject HelloRootGo;
    public GameObject ByeRootGo;
    
    public CanvasGroup BgGroup;
    public CanvasGroup BossEnterGroup0;
    public CanvasGroup BossEnterGroup1;
    public CanvasGroup BossEnterGroup2;
    public Text BossEnterText0;
    public Text BossEnterText1;
    public Text BossEnterText2;

    public CanvasGroup BossDieGroup0;
    public Text BossDieText0;

    bool _showingHello;
    bool _showingBye;

    private static BossPanel _instance;
    public static BossPanel Instance => _instance;
    
    void Awake()
    {
        _instance = this;
        
        // Everything starts transparent and inactive; each sequence activates its own root and
        // fades its groups in from this state.
        BgGroup.alpha = 0;
        BossEnterGroup0.alpha = 0;
        BossEnterGroup1.alpha = 0;
        BossEnterGroup2.alpha = 0;
        BossDieGroup0.alpha = 0;
        
        HelloRootGo.SetActive(false);
        ByeRootGo.SetActive(false);
    }

    void OnDestroy()
    {
        
    }

    /// <summary>
    /// Expanding stamp copies created by Popup. One list serves both sequences: it is cleared when
    /// either starts, and its entries are destroyed when either ends.
    /// </summary>
    List<GameObject> _stampEffectGoList = new List<GameObject>();

    public void BossHello(ActorComponentEnemy acEnemy,float firstStampTime,bool fastVersion)
    {
        if (_showingHello)
        {
            Debug.LogError("当前状态 _showing 为 true，不能再次 show。");
            return;
        }

        StaticDataEnemy enemyData = acEnemy.EnemyData;
        HelloRootGo.SetActive(true);

        // An empty override string falls back to the default key; the middle line comes from
        // TitleKey.
        string bossHelloKey0 = enemyData.OverrideBossHelloKey0 != "" ? enemyData.OverrideBossHelloKey0 : "system_bossappear0";
        LocalizationManager.Apply(BossEnterText0,bossHelloKey0);
        LocalizationManager.Apply(BossEnterText1,enemyData.TitleKey);
        string bossHelloKey1 = enemyData.OverrideBossHelloKey1 != "" ? enemyData.OverrideBossHelloKey1 : "system_bossappear1";
        LocalizationManager.Apply(BossEnterText2,bossHelloKey1);
        
        // StartCoroutine runs the coroutine up to its first yield immediately, so _showingHello is
        // already true when this call returns.
        StartCoroutine(ShowBossHello_Co(firstStampTime,fastVersion));
    }

    public void BossBye(ActorComponentEnemy acEnemy)
    {
        if (_showingBye)
        {
            Debug.LogError("当前状态 _showing 为 true，不能再次 show。");
            return;
        }
        ByeRootGo.SetActive(true);
        
        LocalizationManager.Apply(BossDieText0,"system_victory_boss");
        
        StartCoroutine(ShowBossBye_Co());
    }

    IEnumerator ShowBossBye_Co()
    {
        _stampEffectGoList.Clear();
        _showingBye = true;
        CanvasGroupFadeIn(ScaleType.Moment, 0.1f, BgGroup);
        
        // The victory line stamps with no fade-in wait and a normal fade, holds for DurationStay,
        // then fades out over DurationOut.
        yield return Popup(0,BossDieGroup0,CanvasFadeInType.Normal,true);
        yield return WaitForSeconds(DurationStay,ScaleType.Moment);
        
        CanvasGroupFadeOut(ScaleType.Moment, 1, BgGroup, CanvasFadeOutType.Normal);
        CanvasGroupFadeOut(ScaleType.Moment, 1, BossDieGroup0, CanvasFadeOutType.Normal);
        yield return WaitForSeconds(DurationOut,ScaleType.Moment);
        
        foreach (GameObject effect in _stampEffectGoList)
        {
            Destroy(effect);
        }
        
        ByeRootGo.SetActive(false);
        _showingBye = false;
    }
    
    /// <summary>
    /// The first stamp uses the caller's firstStampTime. The next two use 0.5 s with 0.3 s gaps, or
    /// 0.2 s with no gaps in fast mode, which also drops the 1.2 s hold. Normal mode with
    /// firstStampTime 0.5 runs 0.5+0.3+0.5+0.3+0.5+1.2+1 = 4.3 s.
    /// </summary>
    IEnumerator ShowBossHello_Co(float firstStampTime,bool fastVersion)
    {
        _stampEffectGoList.Clear();
        _showingHello = true;
        CanvasGroupFadeIn(ScaleType.Moment, BlackFadeInDuration, BgGroup);

        yield return Popup(firstStampTime,BossEnterGroup0,CanvasFadeInType.Stamp,true);
        if (!fastVersion) yield return WaitForSeconds(0.3f,ScaleType.Moment);
        
        float stampDuration = fastVersion ? StampDurationFast : StampDuration;
        yield return Popup(stampDuration,BossEnterGroup1,CanvasFadeInType.Stamp,true);
        if (!fastVersion) yield return WaitForSeconds(0.3f,ScaleType.Moment);
        
        yield return Popup(stampDuration,BossEnterGroup2,CanvasFadeInType.Stamp,true);
        
        if (!fastVersion) yield return WaitForSeconds(DurationStay,ScaleType.Moment);
        
        CanvasGroupFadeOut(ScaleType.Moment, 1, BgGroup, CanvasFadeOutType.Normal);
        CanvasGroupFadeOut(ScaleType.Moment, 1, BossEnterGroup0, CanvasFadeOutType.Normal);
        CanvasGroupFadeOut(ScaleType.Moment, 1, BossEnterGroup1, CanvasFadeOutType.Normal);
        CanvasGroupFadeOut(ScaleType.Moment, 1, BossEnterGroup2, CanvasFadeOutType.Normal);
        yield return WaitForSeconds(DurationOut,ScaleType.Moment);
        
        foreach (GameObject effect in _stampEffectGoList)
        {
            Destroy(effect);
        }
        
        HelloRootGo.SetActive(false);
        _showingHello = false;
    }

    /// <summary>
    /// The shake, sound and effect copy are delayed until the fade-in time has elapsed.
    /// </summary>
    IEnumerator Popup(float durationFadeIn,CanvasGroup group,CanvasFadeInType type,bool showEffect)
    {
        CanvasGroupFadeIn(ScaleType.Moment, durationFadeIn, group, type);
        yield return WaitForSeconds(durationFadeIn,ScaleType.Moment);
        CameraManager.Instance.UiShake(@group.transform.position);
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_STAMP_1,gameObject);
        if (showEffect)
        {
            // The copy is placed under the same parent as the original and fades out with the
            // Expand type while the original stays; it is tracked so it can be destroyed later.
            CanvasGroup effect = Instantiate(group, group.transform.parent);
            CanvasGroupFadeOut(ScaleType.Moment, 1, effect, CanvasFadeOutType.Expand);
            _stampEffectGoList.Add(effect.gameObject);
        }
    }
}
