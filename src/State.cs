/*
 * Base for states run by StateMachine<T>. Init links a state to its machine and to the machine's
 * context object, and ChangeState forwards to that machine. Context stays null until Init is
 * called.
 */
using UnityEngine;

public abstract class State<T> where T : Object
{
    private T _context;
    public T Context => _context;

    public abstract void Enter();

    public abstract void Exit();

    public abstract void Tick(float deltaTime);

    private StateMachine<T> _stateMachine;

    public void Init(StateMachine<T> stateMachine)
    {
        _stateMachine = stateMachine;
        _context = stateMachine.Context;
    }

    protected TP ChangeState<TP>() where TP : State<T>
    {
        return _stateMachine.ChangeState<TP>();
    }
}
