/*
 * Meets the spawner's IFindHouse lookup by finding tagged scene objects once in Awake and
 * returning the cached spawn position and animator.
 */
using System.Linq;
using UnityEngine;

public class FinalBossPhase2 : MonoBehaviour, IFindHouse
{
    private Transform _spawnTransform;
    private Animator _animator; 

    private void Awake()
    {
        var animatorGo = GameObject.FindWithTag("FinalBossStage");
        var spawnPointGo = GameObject.FindWithTag("FinalBossSpawnPoint");
        _spawnTransform = spawnPointGo.transform;
        // Takes the first Animator under the stage object while skipping one on the stage root
        // itself; First throws if no other Animator exists.
        _animator = animatorGo.GetComponentsInChildren<Animator>().First(animator => animator.transform != animatorGo.transform);
    }

    public Animator GetAnimator() => _animator;

    public Vector2 GetSpawnPoint() => _spawnTransform.position;
}
