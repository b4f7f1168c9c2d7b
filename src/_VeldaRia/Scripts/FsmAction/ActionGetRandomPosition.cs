/*
 * Picks a uniformly random point inside a box placed around either HuangLaoBing's center or a
 * given position, shifted by Offset and trimmed to the current stage bounds. The result is written
 * once on entry, and then the action finishes.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts.FsmAction
{
    [HutongGames.PlayMaker.Tooltip("在一个 box 范围内，随机出来一个点")]
    public class ActionGetRandomPosition : FsmStateAction
    {
        public enum SetTypeEnum
        {
            RelativeToHlb,
            RelativeToTargetPos,
        }

        public SetTypeEnum SetType;

        /// <summary>
        /// Shown in the inspector only when SetType is RelativeToTargetPos, the one mode that reads
        /// it.
        /// </summary>
        [HideIf(nameof(TargetPos_HideIf))] public FsmVector2 TargetPos = new FsmVector2();

        public FsmVector2 BoxSize;

        public FsmVector2 Offset;

        [ActionSection("Result:")] public FsmVector2 StoreResult;

        public bool TargetPos_HideIf() => SetType != SetTypeEnum.RelativeToTargetPos;

        public override void OnEnter()
        {
            GetPosition();
            Finish();
        }

        private void GetPosition()
        {
            Vector2 originPos = SetType switch
            {
                SetTypeEnum.RelativeToHlb => BattleLogic.Instance.HuangLaoBing.CenterPosition,
                SetTypeEnum.RelativeToTargetPos => TargetPos.Value,
                _ => throw new ArgumentOutOfRangeException()
            };
            // Each bound of the box is origin plus offset, plus or minus half the size, then
            // pulled inside the stage. For example, origin x 0, offset 1 and width 4 give -1..3,
            // and a stage minimum x of 0 turns that into 0..3.
            Vector2 min = new Vector2(
                Mathf.Max(BattleLogic.Instance.CurrentStageBound.min.x,
                    originPos.x + Offset.Value.x - 0.5f * BoxSize.Value.x),
                Mathf.Max(BattleLogic.Instance.CurrentStageBound.min.y,
                    originPos.y + Offset.Value.y - 0.5f * BoxSize.Value.y));
            Vector2 max = new Vector2(
                Mathf.Min(BattleLogic.Instance.CurrentStageBound.max.x,
                    originPos.x + Offset.Value.x + 0.5f * BoxSize.Value.x),
                Mathf.Min(BattleLogic.Instance.CurrentStageBound.max.y,
                    originPos.y + Offset.Value.y + 0.5f * BoxSize.Value.y));
            // Unity's float Random.Range includes both ends, so a point exactly on the trimmed box
            // edge can be returned.
            StoreResult.Value =
                new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
        }
    }
}
