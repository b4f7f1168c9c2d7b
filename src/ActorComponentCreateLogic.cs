/*
 * Keeps a named table of CreateLogic entries, each with a socket, and spawns through them at the
 * socket's position and facing. Callers may set one-shot overrides before Run or RunWithCallBack,
 * and the next run reads and clears them. Run can also make each spawned Field follow the socket
 * and forwards per-object and completion callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

[DisallowMultipleComponent]
public class ActorComponentCreateLogic : MonoBehaviour
{
    [System.Serializable]
    public class CreateLogicWrapper
    {
        public string Name;
        public CreateLogic CreateLogic;
        public Transform Socket;
        public bool IsFieldSetFollow;
    }

    public CreateLogicWrapper[] AllCreateLogicWrappers;
    /// <summary>
    /// Built once in Awake from AllCreateLogicWrappers, and Dictionary.Add throws if two wrappers
    /// share a name.
    /// </summary>
    private Dictionary<string, CreateLogicWrapper> _dic;
    private ActorComponentBase _acBase;

    /// <summary>
    /// Each flag pairs with the value below it. The Override methods set them and every run clears
    /// them, so an override applies to exactly one run.
    /// </summary>
    private bool _enableOverridePos;
    private bool _enableOverrideFaceDir;
    private bool _enableOverrideVelDir;
    private bool _enableOverrideVelMag;
    private bool _enableOverrideReverse;
    private Vector2 _overridePos;
    private Vector2 _overrideFaceDir;
    private Vector2 _overrideVelDir;
    private float _overrideVelMag;
    private bool _overrideReverse;

    public void Awake()
    {
        _acBase = GetComponent<ActorComponentBase>();
        _dic = new Dictionary<string, CreateLogicWrapper>();
        foreach (var clw in AllCreateLogicWrappers)
        {
            _dic.Add(clw.Name, clw);
        }
    }

    public Transform GetSocketPosition(string createLogicName)
    {
        CreateLogicWrapper wrapper;
        // An empty name selects the first wrapper; any other name must exist, because the
        // dictionary indexer throws KeyNotFoundException otherwise.
        if (createLogicName == "")
        {
            wrapper = AllCreateLogicWrappers[0];
        }
        else
        {
            wrapper = _dic[createLogicName];
        }

        return wrapper.Socket;
    }

    public void OverridePosition(Vector2 pos)
    {
        _enableOverridePos = true;
        _overridePos = pos;
    }

    public void OverrideFaceDirection(Vector2 dir)
    {
        _enableOverrideFaceDir = true;
        _overrideFaceDir = dir;
    }

    public void OverrideReverse(bool reverse)
    {
        _enableOverrideReverse = true;
        _overrideReverse = reverse;
    }

    public void OverrideVelocityDirection(Vector2 dir)
    {
        _enableOverrideVelDir = true;
        _overrideVelDir = dir;
    }

    public void OverrideVelocityMagnitude(float velMag)
    {
        _enableOverrideVelMag = true;
        _overrideVelMag = velMag;
    }

    public void Run(string createLogicName
        , System.Action<GameObject> onCreateOne = null
        , System.Action onCompleted = null)
    {
        CreateLogicWrapper wrapper;
        if (createLogicName == "")
        {
            wrapper = AllCreateLogicWrappers[0];
        }
        else
        {
            wrapper = _dic[createLogicName];
        }

        // This is only logged; the run continues, and the lines below still read the socket unless
        // both position and facing are overridden.
        if (!wrapper.Socket)
        {
            Debug.LogError("wrapper.Socket 没配");
        }

        var pos = _enableOverridePos ? _overridePos : (Vector2)wrapper.Socket.position;
        var faceDir = _enableOverrideFaceDir ? _overrideFaceDir : (Vector2)wrapper.Socket.right;
        // Reverse, velocity direction and velocity magnitude overrides are pushed into the
        // CreateLogic itself rather than passed to Run. The magnitude is given as the same value
        // for both arguments.
        if(_enableOverrideReverse)
        {
            wrapper.CreateLogic.OverrideReverseDividedDir(_overrideReverse);
        }
        if (_enableOverrideVelDir)
        {
            wrapper.CreateLogic.OverrideVelocityDirection(_overrideVelDir);
        }
        if (_enableOverrideVelMag)
        {
            wrapper.CreateLogic.OverrideVelocityMagnitude(_overrideVelMag, _overrideVelMag);
        }
        // A zero facing becomes up, so an override of (0, 0) reaches CreateLogic as (0, 1).
        faceDir = faceDir == Vector2.zero ? Vector2.up : faceDir;

        // For each created object, the Field is first made to follow the socket when
        // IsFieldSetFollow is set, then onCreateOne is called; onCompleted is passed straight
        // through.
        wrapper.CreateLogic.Run(_acBase, pos, faceDir, (go) =>
        {
            if (wrapper.IsFieldSetFollow)
            {
                go.GetComponent<Field>().SetFollow(wrapper.Socket);
            }

            onCreateOne?.Invoke(go);
        }, onCompleted);

        // Clearing after the hand-off keeps these overrides from carrying into a later run.
        _enableOverridePos = false;
        _enableOverrideFaceDir = false;
        _enableOverrideVelDir = false;
        _enableOverrideVelMag = false;
        _enableOverrideReverse = false;
    }

    private void CreatableGetHurt(HitHurtEventData eventData)
    {
        // Passes the hurt data to ActorComponentNanShou on the same object, if one is present.
        var acNanShou = GetComponent<ActorComponentNanShou>();
        if (acNanShou)
        {
            acNanShou.NanShouLogic(eventData);
        }
    }

    /// <summary>
    /// Uses the same lookup and the same position, facing and velocity overrides as Run. It has no
    /// reverse override, zero-facing fallback, socket check, field follow or completion callback,
    /// and it leaves the reverse flag as it was.
    /// </summary>
    public void RunWithCallBack(string createLogicName, System.Action<GameObject> onCreated=null)
    {
        CreateLogicWrapper wrapper;
        if (createLogicName == "")
        {
            wrapper = AllCreateLogicWrappers[0];
        }
        else
        {
            wrapper = _dic[createLogicName];
        }

        var pos = _enableOverridePos ? _overridePos : (Vector2)wrapper.Socket.position;
        var faceDir = _enableOverrideFaceDir ? _overrideFaceDir : (Vector2)wrapper.Socket.right;
        if (_enableOverrideVelDir)
        {
            wrapper.CreateLogic.OverrideVelocityDirection(_overrideVelDir);
        }
        if (_enableOverrideVelMag)
        {
            wrapper.CreateLogic.OverrideVelocityMagnitude(_overrideVelMag, _overrideVelMag);
        }
        wrapper.CreateLogic.Run(_acBase, pos, faceDir, onCreated, null);
        _enableOverridePos = false;
        _enableOverrideFaceDir = false;
        _enableOverrideVelDir = false;
        _enableOverrideVelMag = false;
    }
}
