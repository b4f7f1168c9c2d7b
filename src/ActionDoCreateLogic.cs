/*
 * Runs a named create logic on the owner after passing on whichever position, velocity, facing and
 * reverse overrides are set, and fires OnCreateOneEvent for each object created. With
 * WaitForCreation off it finishes right after starting the run. With it on, the creation callback
 * collects the objects and the completion callback sets a flag. OnUpdate polls that flag, then
 * copies the list into StoreCreatedGameObjects and finishes.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionDoCreateLogic : FsmStateAction
{
    public FsmString CreateLogicName;
    public FsmVector2 Position;
    public FsmVector2 VelocityDirection;
    public FsmFloat VelocityMagnitude;
    public FsmVector2 FaceDirection;
    public FsmBool ReverseDivided;
    public bool WaitForCreation;
    
    [HideIf(nameof(HideStoreCreatedGameObjectsWhen))]
    [ActionSection("OnCreateOneEvent: ")]
    public FsmEventTarget OnCreateOneEventTarget;
    
    [HideIf(nameof(HideStoreCreatedGameObjectsWhen))] 
    public FsmEvent OnCreateOneEvent;
    
    [HideIf(nameof(HideStoreCreatedGameObjectsWhen))]
    [ArrayEditor(VariableType.GameObject)]
    public FsmArray StoreCreatedGameObjects;
    
    private ActorComponentCreateLogic _acCreateLogic;

    private List<GameObject> _createdObjects;
    private bool _createCompleted;

    /// <summary>
    /// Returns true to hide the creation event fields and the storage array in the inspector while
    /// WaitForCreation is off.
    /// </summary>
    public bool HideStoreCreatedGameObjectsWhen()
    {
        return !WaitForCreation;
    }

    public override void Reset()
    {
        // Putting these in variable mode with no variable bound leaves them as None, so OnEnter
        // skips their overrides unless a variable is assigned.
        Position = new FsmVector2 { UseVariable = true };
        VelocityDirection = new FsmVector2 { UseVariable = true };
        VelocityMagnitude = new FsmFloat { UseVariable = true };
        FaceDirection = new FsmVector2 { UseVariable = true };
        ReverseDivided = new FsmBool { UseVariable = true };
        StoreCreatedGameObjects = new FsmArray { UseVariable = true };
    }

    public override void Awake()
    {
        if (!Application.isPlaying) { return; }

        ActorComponentBrain brain = Owner.GetComponent<ActorComponentBrain>();
        _acCreateLogic = brain.AcCreateLogic;
    }

    public override void OnEnter()
    {
        // Overrides are applied before Run so that this run uses them; fields left as None are not
        // passed at all.
        if (!Position.IsNone) _acCreateLogic.OverridePosition(Position.Value);
        if (!VelocityDirection.IsNone) _acCreateLogic.OverrideVelocityDirection(VelocityDirection.Value);
        if (!VelocityMagnitude.IsNone) _acCreateLogic.OverrideVelocityMagnitude(VelocityMagnitude.Value);
        if (!FaceDirection.IsNone) _acCreateLogic.OverrideFaceDirection(FaceDirection.Value);
        if (!ReverseDivided.IsNone) _acCreateLogic.OverrideReverse(ReverseDivided.Value);

        if (WaitForCreation)
        {
            // A fresh list and flag on each entry keep objects and completion from an earlier
            // entry out of this one.
            _createdObjects = new List<GameObject>();
            _createCompleted = false;
            _acCreateLogic.Run(CreateLogicName.Value, o =>
            {
                _createdObjects.Add(o);
                EventLogic();
            }, OnCreateCompleted);
        }
        else
        {
            _acCreateLogic.Run(CreateLogicName.Value, o =>
            {
                EventLogic();
            }, null);
            
            Finish();
        }
    }

    public override void OnUpdate()
    {
        // Completion arrives through a callback, so it is polled here each frame; the array is
        // resized to the collected count, e.g. three created objects give a three-element array.
        if (_createCompleted)
        {
            if (!StoreCreatedGameObjects.IsNone)
            {
                StoreCreatedGameObjects.Clear();
                StoreCreatedGameObjects.Resize(_createdObjects.Count);

                for (int i = 0; i < _createdObjects.Count; i++)
                {
                    StoreCreatedGameObjects.Set(i, _createdObjects[i]);
                }
            }
            Finish();
        }
    }

    private void EventLogic()
    {
        Fsm.Event(OnCreateOneEventTarget, OnCreateOneEvent);
    }

    private void OnCreateCompleted()
    {
        _createCompleted = true;
    }
}
