/*
 * Turns this object toward HuangLaoBing at no more than AngleSpeed degrees per second, and adds a
 * cosine sway of up to ±ShiverAngle on top.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

// 看向黄老饼

public class LookHlb : MonoBehaviour
{
    public float AngleSpeed = 90f;
    public float ShiverAngle = 30f;
    public float ShiverSpeed =1f;

    private float _currentAngle;
    private float _shiverRandom;
    

    private void Start()
    {
        _currentAngle = transform.eulerAngles.z;
    }

    private void OnEnable()
    {
        // A random phase on each enable keeps several copies from swaying in step.
        _shiverRandom = Random.Range(0f, 3.14f);
    }

    private void Update()
    {
        var toHlb = BattleLogic.Instance.HuangLaoBing.CenterPosition - (Vector2)transform.position;
        var rotation = Vector2.SignedAngle(Vector2.right, toHlb);
        _currentAngle = Mathf.MoveTowardsAngle(_currentAngle, rotation, WbtTree.GeneralDeltaTime * AngleSpeed);

        var shiverAngle = _currentAngle + Mathf.Cos(_shiverRandom + WbtTree.GeneralTimeSinceLoad * ShiverSpeed) *
            ShiverAngle;
        
        transform.eulerAngles = new Vector3(0, 0, shiverAngle);
        
        
    }
}
