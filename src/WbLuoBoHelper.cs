/*
 * Presses Button0 for one frame whenever HuangLaoBing is within SkillDistance, and otherwise every
 * SkillTime seconds. Either press restarts the timer, and ResetTimer lets other code restart it as
 * well.
 */
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;


public class WbLuoBoHelper : MonoBehaviour
{
    public ActorComponentGamepad Gamepad;
    public ActorComponentMovement Movement;
    public float SkillTime = 10;
    public float SkillDistance = 5;

    private float _elapsedTime;
    private Transform _hlbTrans;

    void OnEnable()
    {
        _hlbTrans = BattleLogic.Instance.HuangLaoBing.transform;
        _elapsedTime = 0;
    }
    
    void Update()
    {
        var position = Movement.Position;
        var relativePos = (Vector2)_hlbTrans.position - position;
        Gamepad.Button0 = false;
        // While the target stays in range, the button is pressed every frame and the timer keeps
        // restarting.
        if (relativePos.magnitude < SkillDistance)
        {
            Gamepad.Button0 = true;
            _elapsedTime = 0;
        }
        if (_elapsedTime >= SkillTime)
        {
            Gamepad.Button0 = true;
            _elapsedTime = 0;
        }
        _elapsedTime += WbtTree.GeneralDeltaTime;
    }

    public void ResetTimer()
    {
        _elapsedTime = 0;
    }
}
