/*
 * Keeps one instance per state type and switches between them by type: AddState builds and
 * initialises each state, ChangeState exits the current one and enters the one looked up, and Tick
 * passes the frame delta to the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一个状态机，是派生类的容器
/// </summary>
/// <typeparam name="T"> 拥有这个状态机，以及相关状态的类 </typeparam>
public class StateMachine<T> where T : UnityEngine.Object
{
    private State<T> _currentState;
    private readonly T _context;

    private readonly Dictionary<Type, State<T>> _stateDic;
      
    
    public State<T> CurrentState => _currentState;
    public T Context => _context;

    public StateMachine(T context)
    {
        _context = context;
        _currentState = null;
        _stateDic = new Dictionary<Type, State<T>>();
    }

    public void AddState<TP>() where TP : State<T>, new()
    {
        var state = new TP();
        state.Init(this);
        // Dictionary.Add throws if this state type was already added.
        _stateDic.Add(typeof(TP), state);
    }

    
    public TP ChangeState<TP>() where TP : State<T>
    {
        _currentState?.Exit();

        Type t = typeof(TP);
        // On a miss, TryGetValue sets _currentState to null, so the machine is left with no
        // current state.
        if (_stateDic.TryGetValue(t, out _currentState))
        {
            _currentState.Enter(); // still need to enter
        }
        else
        {
            Debug.LogError("在 state machine 的字典中找不到这个 Type 的 state: " + t + "\n 是不是在最开始忘记调用 AddState 了");
            return null;
        }
        return (TP)_currentState;
    }

    public bool IsState<TP>() where TP : State<T>
    {
        // Matches the exact type only, so a subclass of TP gives false; with no current state it
        // also gives false.
        return _currentState?.GetType() == typeof(TP);
    }

    public void Tick(float deltaTime)
    {
        // Needs a successful ChangeState first, since _currentState starts as null.
        _currentState.Tick(deltaTime);
    }

    public Type GetCurrentStateType()
    {
        return _currentState?.GetType();
    }
}
