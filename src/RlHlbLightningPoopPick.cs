/*
 * Acts as a pick: on creation it runs the start and loop create logic at its own position. The
 * loop's Field is then made to follow this transform. The end logic runs when the pick is either
 * consumed or broken.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlHlbLightningPoopPick : MonoBehaviour, IPick
{
    public CreateLogic CreateLogicStart;
    public CreateLogic CreateLogicLoop;
    public CreateLogic CreateLogicEnd;

    private Field _loopField;

    private void HandleLoopCreate(GameObject actor)
    {
        _loopField = actor.GetComponent<Field>();
        _loopField.SetFollow(transform);
    }

    public void OnConsume(PickItem pickItem)
    {
        RunCreate(CreateLogicEnd, null);
    }

    public void OnBreak(PickItem pickItem)
    {
        RunCreate(CreateLogicEnd, null);
    }

    public void OnCreate(PickItem pickItem)
    {
        RunCreate(CreateLogicStart, null);
        RunCreate(CreateLogicLoop, HandleLoopCreate);
    }

    /// <summary>
    /// Every creation uses the HLB as owner, this transform's current position and a rightward
    /// direction; the callback may be null.
    /// </summary>
    private void RunCreate(CreateLogic createLogic, System.Action<GameObject> actor)
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        Vector2 pos = transform.position;
        createLogic.Run(hlb.AcBase, pos, Vector2.right, actor);
    }
}
