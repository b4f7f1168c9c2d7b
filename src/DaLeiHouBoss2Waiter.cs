/*
 * Sends a PlayMaker event once two things are true: at least BossByeByeTime seconds of WbtTree
 * general time have passed since StartTimer, and a HuangLaoBing hurtbox has entered its trigger.
 * It then resets RotationController and disables itself.
 */
using EvroVel;
using DG.Tweening;
using UnityEngine;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;

public class DaLeiHouBoss2Waiter : MonoBehaviour
{
    public float BossByeByeTime;
    public string EventToBeSend;

    public Transform InnerTransform;

    public Transform RotationController;

    public PlayMakerFSM Fsm;

    private float _elapsedTime;

    private bool _hlbEntered;

    // Update is called once per frame
    private void Update()
    {
        float deltaTime = GeneralDeltaTime;
        // The time is checked before this frame's delta is added, so the event fires on the frame
        // after the threshold is reached.
        if (_elapsedTime >= BossByeByeTime && _hlbEntered)
        {
            NotifyPlaymaker();
            // Stops Update after the single notification; StartTimer enables it again.
            enabled = false;
        }

        _elapsedTime += deltaTime;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.TryGetComponent(out HurtBox eraseBox))
        {
            // Only a hurtbox whose owner has HuangLaoBing counts. Nothing clears the flag on exit;
            // only StartTimer clears it.
            if (eraseBox.AcHurt.AcBase.TryGetComponent(out HuangLaoBing hlb))
            {
                _hlbEntered = true;
            }
        }
    }

    public void StartTimer()
    {
        enabled = true;
        _hlbEntered = false;
        // Clears the timer and the flag so the object can be reused.
        _elapsedTime = 0;
    }

    private void NotifyPlaymaker()
    {
        Fsm.SendEvent(EventToBeSend);
        RotationController.transform.localPosition = new Vector3(0, 2.3f, 0);
        // The position is set locally, but the rotation is reset in world space.
        RotationController.transform.rotation = Quaternion.identity;
    }
}
