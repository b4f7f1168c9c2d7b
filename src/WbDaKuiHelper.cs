/*
 * Drives an actor's gamepad through an axe throw cycle. Button0 is pressed for one frame when no
 * axe is out and ThrowTime has passed. SetupAxe launches the spawned axe along the model's facing,
 * and AfterThrow starts a RecallTime timer. After that, Button0 is held each frame until the axe
 * is gone, and then Button1 is pressed once. AfterReceive restarts the throw timer, and Recall
 * sends the axe toward RecallTransform.
 */
using UnityEngine;
using ALRARO;
using ActorComponentMovement = ALRARO.VeldaRia.ActorComponentMovement;

public class WbDaKuiHelper : MonoBehaviour
{
    public float AxeInitialSpeed = 15;
    public float ThrowTime = 2;
    public float RecallTime = 10;

    public Transform RecallTransform;

    private ActorComponentGamepad _gamepad;
    private ActorComponentBase _actor;
    private WbDaiKuiAxe _currentAxe;
    private float _elapsedTime;
    private bool _recallAxe;

    private void OnEnable()
    {
        var brain = GetComponent<ActorComponentBrain>();
        _actor = brain.AcBase;
        _gamepad = brain.AcGamepad;
        _elapsedTime = 0;
    }

    private void Update()
    {
        // Both buttons are cleared every frame, so presses last one frame, except Button0 while a
        // recall is pending.
        _gamepad.Button0 = false;
        _gamepad.Button1 = false;
        if (!_currentAxe && _elapsedTime >= ThrowTime)
        {
            _gamepad.Button0 = true;
            _elapsedTime = 0;
        }

        if (_recallAxe)
        {
            _gamepad.Button0 = true;
            // The axe counts as gone when it is destroyed or no longer an active pool-spawned
            // object.
            if (!_currentAxe || !AlraroPool.IsPoolSpawnedActiveGo(_currentAxe.gameObject))
            {
                _currentAxe = null;
                _recallAxe = false;
                _gamepad.Button1 = true;
            }
        }

        _elapsedTime += WbtTree.GeneralDeltaTime;
    }

    public void SetupAxe(GameObject[] spells)
    {
        foreach (var child in spells)
        {
            var axe = child.GetComponent<WbDaiKuiAxe>();
            if (axe)
            {
                var flipY = _actor.GetModelLocalFlipY();
                // Mathf.Sign returns ±1, and 1 for zero; flipY -1 with speed 15 gives velocity
                // (-15, 0).
                var initalDir = new Vector2(Mathf.Sign(flipY), 0);
                axe.GetComponent<ActorComponentMovement>().SetVelocity(initalDir * AxeInitialSpeed);
                _currentAxe = axe;
                // Only the first spawned object that has an axe component is used.
                break;
            }
        }
    }

    public void AfterThrow()
    {
        StartCoroutine(RecallAfterDelay_Co());
    }

    public void AfterReceive()
    {
        _elapsedTime = 0;
    }

    public void Recall()
    {
        _currentAxe.Recall(RecallTransform);
    }

    public bool HasAxe()
    {
        // Unity's bool conversion makes this false for both null and a destroyed axe.
        return _currentAxe;
    }

    System.Collections.IEnumerator RecallAfterDelay_Co()
    {
        yield return WbtTree.WaitForSeconds(RecallTime, WbtTree.ScaleType.General);
        _recallAxe = true;
    }
}
