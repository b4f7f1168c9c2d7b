using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// DaLeiHou's poop magic: a falling field (DeathPoop) made at his poop socket (the helper's
    /// SocketForLaser, left where he rose) that drops on him. His neck and pelvis find the enemy spells
    /// about them (RlFindActor), each passing only a poop (RlPoopFilter) to its trigger (RlDeathPoopTrigger): the
    /// neck's sticks the poop on it until he dies, the pelvis's throws it back up; each trigger acts once.
    /// </summary>
    public static partial class Prefabs
    {
        static void FitDaLeiHouPoop(GameObject go, PlayMakerFSM fsm, DaLeiHouHelper helper)
        {
            helper.SocketForLaser.localPosition = new Vector3(0, 6, 0);
            var create = go.GetComponent<ActorComponentCreateLogic>();
            create.AllCreateLogicWrappers = new[]
            {
                create.AllCreateLogicWrappers[0],
                new ActorComponentCreateLogic.CreateLogicWrapper { Name = "Poop", CreateLogic = SpellLogic("DaLeiHouPoop", BuildDeathPoop(), 0), Socket = helper.SocketForLaser },
            };
            var (neckFilter, neck) = DaLeiHouPoopTrigger(go, "Neck", 1f, 0);
            UnityEventTools.AddPersistentListener(neckFilter.Next, neck.ExecuteHitNeck);
            var (pelvisFilter, pelvis) = DaLeiHouPoopTrigger(go, "Pelvis", -0.5f, -0.5f);
            UnityEventTools.AddPersistentListener(pelvisFilter.Next, pelvis.ExecuteHitPelvis);
            helper.NoBianActions = new[] { helper.NoBianActions[0], helper.NoBianActions[1], helper.NoBianActions[2], new BehaviorAction { EventName = "POOP", CooldownTime = 4 } };
            fsm.AddState("Poop", FsmStateAction.Create<ActionDoCreateLogic>(a => a.CreateLogicName = "Poop"),
                FsmStateAction.Create<ActionWait>(a => { a.Time = 1f; a.FinishEvent = FsmEvent.Finished; }));
            fsm.AddTransition("Think", "POOP", "Poop");
            fsm.AddTransition("Poop", "FINISHED", "Think");
        }

        /// <summary>
        /// A body part of the boss at this height whose finder passes each enemy spell about it to
        /// the poop filter, whose pass goes to the part's trigger (the caller wires the trigger's hit).
        /// </summary>
        static (RlPoopFilter, RlDeathPoopTrigger) DaLeiHouPoopTrigger(GameObject boss, string name, float y, float velocityScale)
        {
            var part = Build.Go(name, boss.transform);
            part.transform.localPosition = new Vector3(0, y, 0);
            var find = part.AddComponent<RlFindActor>();
            find.SlotSource = new FlowInput2<Transform>();
            find.SlotSource.SetValueDirectly(part.transform);
            find.Type = ActorType.EnemySpell;
            find.Next = new UnityEngine.Events.UnityEvent();
            var filter = part.AddComponent<RlPoopFilter>();
            filter.Source = new FlowInput2<ActorComponentBase> { Source = find, MemberName = nameof(RlFindActor.FoundActor) };
            filter.Next = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(find.Next, filter.Check);
            var trigger = part.AddComponent<RlDeathPoopTrigger>();
            trigger.ActorSource = filter.Source;
            trigger.FollowSocket = part.transform;
            trigger.HitVelocityScale = velocityScale;
            return (filter, trigger);
        }

        /// <summary>
        /// The poop: a falling enemy field (it can be hit, so the boss's parts find it) that hurts
        /// the hero once a second until it is forced over, lying still once it lands.
        /// </summary>
        static GameObject BuildDeathPoop()
        {
            var go = WbField("DeathPoop", new Vector2(0.6f, 0.6f), 100, 0, -1, true);
            var movement = go.GetComponent<ActorComponentMovement>();
            (movement.Gravity, movement.CheckNormalPlatform, movement.CheckOneWayPlatform) = (10f, true, true);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.Child<BoxCollider2D>("HurtBox", go.transform).gameObject.AddComponent<HurtBox>();
            FitActor(go, ActorType.EnemySpell);
            go.AddComponent<DeathPoop>();
            return go;
        }
    }
}
