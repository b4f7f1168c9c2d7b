/*
 * Presses Button0 for a single frame every AttackTime seconds of shared time. It is cleared on
 * every other frame, and the first press comes AttackTime after _elapsedTime starts at 0.
 */
using UnityEngine;
using ALRARO;

public class WbAttackInterval : MonoBehaviour
{
    public float AttackTime = 3;

    private ActorComponentGamepad _gamepad;
    private float _elapsedTime;

    private void OnEnable()
    {
        var brain = GetComponent<ActorComponentBrain>();
        _gamepad = brain.AcGamepad;
    }

    private void Update()
    {
        _gamepad.Button0 = false;
        if (_elapsedTime >= AttackTime)
        {
            _gamepad.Button0 = true;
            _elapsedTime = 0;
        }

        _elapsedTime += WbtTree.GeneralDeltaTime;
    }
}
