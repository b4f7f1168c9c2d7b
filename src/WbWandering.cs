/*
 * Walks the actor back and forth across the stage. It starts in a random horizontal direction and
 * reverses after passing SafeZone inside either stage edge while still moving outward.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class WbWandering : MonoBehaviour
{
    public float SafeZone = 3;
    private ActorComponentGamepad _gamepad;
    private ActorComponentMovement _movement;
    private Vector2 _direction;
    
    private void OnEnable()
    {
        var brain = GetComponent<ActorComponentBrain>();
        _gamepad = brain.AcGamepad;
        _movement = brain.AcMovement;
        _direction = RandomUtil.Check(0.5f) ? Vector2.right : Vector2.left;
    }
    
    void Update()
    {
        var currentStageBound = BattleLogic.Instance.CurrentStageBound;
        var leftBound = currentStageBound.center.x - currentStageBound.extents.x + SafeZone;
        var rightBound = currentStageBound.center.x + currentStageBound.extents.x - SafeZone;
        var position = _movement.Position;
        var velocity = _movement.Velocity;

        // Requiring velocity toward the edge keeps the actor from flipping again while it is
        // already heading back. For example, SafeZone 3 on a stage from -10 to 10 turns the actor
        // at 7 and -7.
        if (position.x > rightBound && velocity.x > 0)
        {
            _direction = Vector2.left;
        }
        else if (position.x < leftBound && velocity.x < 0)
        {
            _direction = Vector2.right;
        }
        
        _gamepad.LeftStick = _direction;
    }
}
