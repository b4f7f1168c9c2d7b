/*
 * Grows the actor's model uniformly from scale 1 toward ScaleMax at ScaleSpeed per second of
 * WbtTree time, restarting from 1 whenever creation finishes. With the defaults of 2 per second
 * and a cap of 3, the model reaches full size one second after OnCreateFinish.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class FieldModelExpand : MonoBehaviour
{
    public float ScaleSpeed = 2f;
    public float ScaleMax = 3f;
    
    private Field _field;
    private ActorComponentBase _acBase;
    private ActorComponentCreatable _acCreatable;
    private float _scale;

    private void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;
        _field = GetComponent<Field>();
    }

    private void OnDestroy()
    {
        _acCreatable.OnCreateFinish -= OnCreateFinish;
    }

    private void OnCreateFinish(Vector2 dir, float speed)
    {
        _scale = 1f;
    }

    private void Update()
    {
        _scale += WbtTree.GeneralDeltaTime * ScaleSpeed;
        _scale = Mathf.Clamp(_scale, 1f, ScaleMax);
        _acBase.Model.localScale = Vector3.one * _scale;
    }
}
