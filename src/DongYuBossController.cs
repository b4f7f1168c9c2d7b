using System;
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;
using Random = UnityEngine.Random;

public partial class DongYuBossController : MonoBehaviour
{
    /// <summary>
    /// Update dispatches on the current state. The boss starts in Spawning, the default value.
    /// </summary>
    private enum DongYuBossState
    {
        Spawning,
        Outside,
        Ramming,
        Shooting,
    }

    public int MaxYu = 10;
    public float OutsideTime;
    public Vector2 TargetPoint;
    public float BoundaryLeft;
    public float BoundaryRight;
    public ActorComponentGamepad AcGamepad;
    public ActorComponentMovement AcMovement;
    private float _elapsedTime;
    private readonly List<GameObject> _spawnedActor = new List<GameObject>();
    private Vector2 _spawnDirection = Vector2.left;
    private DongYuBossState _state;

    private void Update()
    {
        switch (_state)
        {
            case DongYuBossState.Outside:
                UpdateOutside();
                break;
            case DongYuBossState.Spawning:
                UpdateSpawning();
                break;
            case DongYuBossState.Ramming:
                UpdateRamming();
                break;
            case DongYuBossState.Shooting:
                UpdateShooting();
                break;
        }
    }

    private void UpdateOutside()
    {
        _elapsedTime += GeneralDeltaTime;
        if (_elapsedTime > OutsideTime)
        {
            // When OutsideTime is exceeded, a random check chooses between shooting and ramming.
            if (RandomUtil.Check(0.5f))
            {
                OutsideToShooting();
            }
            else
            {
                OutsideToRamming();
            }
        }
    }

    private void UpdateSpawning()
    {
        // The boss walks until it passes the boundary on the side it is heading toward, then
        // leaves.
        AcGamepad.LeftStick = _spawnDirection;
        Vector2 bossPosition = AcMovement.Position;
        if (_spawnDirection.x > 0 && bossPosition.x > BoundaryRight)
        {
            SpawningToOutside();
            return;
        }

        if (_spawnDirection.x < 0 && bossPosition.x < BoundaryLeft)
        {
            SpawningToOutside();
        }
    }

    private void SpawningToOutside()
    {
        // The side for the next spawn run is picked at random here, and the timer is reset for the
        // Outside state.
        _spawnDirection = Random.value > 0.5f ? Vector2.right : Vector2.left;
        _elapsedTime = 0;
        _state = DongYuBossState.Outside;
    }

    private void OutsideToRamming()
    {
        // The charge heads from the side the boss waits on toward the other side.
        _spawnDirection = TowardOtherSide();
        _state = DongYuBossState.Ramming;
    }

    private void UpdateRamming()
    {
        // Like a spawn run, the charge ends once the boss passes the boundary it heads toward.
        AcGamepad.LeftStick = _spawnDirection;
        float x = AcMovement.Position.x;
        if ((_spawnDirection.x > 0 && x > BoundaryRight) || (_spawnDirection.x < 0 && x < BoundaryLeft))
        {
            AttackToNextState();
        }
    }

    private void OutsideToShooting()
    {
        _state = DongYuBossState.Shooting;
    }

    private void UpdateShooting()
    {
        // The boss walks to TargetPoint's x and holds Button0 (its shot) there for one frame; the
        // next frame releases it and ends the state.
        if (AcGamepad.Button0)
        {
            AcGamepad.Button0 = false;
            AttackToNextState();
            return;
        }

        float dx = TargetPoint.x - AcMovement.Position.x;
        AcGamepad.LeftStick = Mathf.Abs(dx) > 0.5f ? new Vector2(Mathf.Sign(dx), 0) : Vector2.zero;
        AcGamepad.Button0 = AcGamepad.LeftStick == Vector2.zero;
    }

    private void AttackToNextState()
    {
        // While fewer than MaxYu live, the boss makes another spawn run across the arena;
        // otherwise it waits outside again.
        if (AbleToSpawn())
        {
            _spawnDirection = TowardOtherSide();
            _state = DongYuBossState.Spawning;
        }
        else
        {
            SpawningToOutside();
        }
    }

    private Vector2 TowardOtherSide()
    {
        return AcMovement.Position.x > (BoundaryLeft + BoundaryRight) / 2 ? Vector2.left : Vector2.right;
    }

    private bool AbleToSpawn()
    {
        // Drops destroyed actors (Unity-null) before counting toward MaxYu.
        _spawnedActor.RemoveAll(actor => !actor);
        return _spawnedActor.Count < MaxYu;
    }

    public void OnSpawnYu(GameObject[] actors)
    {
        _spawnedActor.AddRange(actors);
    }
}
