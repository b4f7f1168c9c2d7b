/*
 * On entry, picks one of the state's transitions by Weights, with repeats limited through
 * RandomMaxStreak using MaxStreak, and fires that transition's event; a state with no transitions
 * just finishes.
 */
using HutongGames.PlayMaker;
using EvroVel.Tool;

public class ActionRandomEvent : FsmStateAction
{
    public int MaxStreak;
    public float[] Weights;
    
    private RandomMaxStreak<int> _randomFilter;

    public override void Awake()
    {
        if (UnityEngine.Application.isPlaying)
        {
            _randomFilter = new RandomMaxStreak<int>(MaxStreak, 20);
        }
    }

    public override void OnEnter()
    {
        if (State.Transitions.Length == 0)
        {
            Finish();
            return;
        }
        
        int index = _randomFilter.Next(RandomTransitionIndex);
        // The weighted index is used directly as a transition index, so Weights lines up with
        // State.Transitions by position.
        FsmEvent fsmEvent = State.Transitions[index].FsmEvent;
        
        Fsm.Event(fsmEvent);
    }

    private int RandomTransitionIndex()
    {
        return RandomUtil.GetRandomWeightedIndex(Weights);
    }
}
