using System;
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;
using Random = UnityEngine.Random;

public partial class DongYuBossController : MonoBehaviour
{
    /// <summary>
    /// Update dispatches on the current state; entering Spawning and the Ramming and Shooting
    /// states are handled elsewhere in this partial class.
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
            if (RandomUtil.Check())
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
