/*
 * Plays the reward flight for a quest. CreateInstance, called on the mark object, spawns a
 * separate controller under the UI canvas and copies its settings and the quest's reward amount
 * into it. The controller's Procedure clones the mark once per reward unit, spaced by
 * CollectBingInterval. Each clone tweens toward the UI counter and is destroyed on arrival. The
 * controller destroys itself once the reward is collected and every clone in flight has finished.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using ALRARO.VeldaRia;

public class CollectBing : MonoBehaviour
{
    public float CollectBingInterval = 0.1f;
    public float FlyTime = 1f;

    private int _controlledBingCount;
    private bool _procedureCompleted;
    private StaticDataQuest _quest;
    private GameObject _bingMark;
    private Vector3 _displacement;
    private int _bingCount;

    public void CreateInstance(StaticDataQuest quest)
    {
        var uiCamera = CameraManager.Instance.UiCam;
        var mainCamera = CameraManager.Instance.MainCam;
        var canvasTra = HyUiWidgets.Instance.transform;

        // The mark's world position is mapped through the viewport from the main camera into UI
        // camera space, so the flight starts where the mark appears on screen.
        var ringViewportPos = mainCamera.WorldToViewportPoint(transform.position);
        var ringWorldPos = uiCamera.ViewportToWorldPoint(ringViewportPos);

        // 获取bing的当前世界坐标
        var toPos = HyUiWidgets.Instance.BingTransform.position;
        // 计算差值
        var displacement = toPos - ringWorldPos;

        // 相对于canvas转换
        var scale = canvasTra.lossyScale;
        // The offset is divided by the canvas world scale so it works as a local-move target under
        // the canvas; z becomes 0.
        displacement = new Vector3(displacement.x / scale.x, displacement.y / scale.y);

        var bingCount = QuestSystem.Instance.GetQuestInstance(quest).GetComponent<RlQuestRewardBing>().RewardBingAmount;
        var go = new GameObject("CollectBingController");
        var controllerTra = go.transform;
        controllerTra.SetParent(canvasTra);
        controllerTra.position = ringWorldPos;
        controllerTra.localRotation = Quaternion.identity;
        controllerTra.localScale = Vector3.one;

        var controller = go.AddComponent<CollectBing>();
        controller.CollectBingInterval = CollectBingInterval;
        controller.FlyTime = FlyTime;
        controller._bingCount = bingCount;
        controller._quest = quest;
        controller._bingMark = gameObject;
        controller._displacement = displacement;
        controller.StartCoroutine(controller.Procedure());
    }

    private IEnumerator Procedure()
    {
        _procedureCompleted = false;

        for (var i = 0; i < _bingCount; ++i)
        {
            StartCoroutine(BingLifespan());
            // The mark is hidden as the last clone starts, so it stays visible until every copy
            // has been made from it.
            if (i == _bingCount - 1)
                _bingMark.SetActive(false);
            yield return new WaitForSeconds(CollectBingInterval);
        }

        // trigger data callback
        QuestSystem.Instance.CollectReward(_quest);
        _procedureCompleted = true;
        TryDispose();
    }

    private IEnumerator BingLifespan()
    {
        // The counter rises before the tween starts, so TryDispose from Procedure cannot destroy
        // the controller while this flight is pending.
        _controlledBingCount += 1;
        var newBing = Instantiate(_bingMark.gameObject, transform);
        var tween = newBing.transform.DOLocalMove(_displacement, FlyTime, false);

        // yield on completed
        yield return tween.WaitForCompletion();
        Destroy(newBing.gameObject);
        // finish execute decrease count
        _controlledBingCount -= 1;
        TryDispose();
    }

    private void TryDispose()
    {
        // Procedure calls this after its loop, and each flight calls it when it finishes;
        // whichever comes last satisfies both conditions and destroys the controller.
        if (_controlledBingCount <= 0 && _procedureCompleted) Destroy(gameObject);
    }
}
