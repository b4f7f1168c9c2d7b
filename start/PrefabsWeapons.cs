using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>The hero's animation events (the ult's crouch sound) on its presentation's animator.</summary>
        static void FitHeroForUlt(GameObject hero)
        {
            ((Animator)GetField(hero.GetComponent<HuangLaoBingPresentation>(), "Animator")).gameObject.AddComponent<HlbAnimationEvent>();
        }

        /// <summary>The ult's burst as the hero leaps: a larger, harder explosion of the hero's.</summary>
        public static CreateLogic UltBurst()
        {
            var create = ScriptableObject.CreateInstance<CreateLogic>();
            var prefab = BuildHuangExplosion();
            var explosion = prefab.GetComponent<Explosion>();
            explosion.DefaultRadius = 5;
            explosion.DefaultDamage = 2000;
            create.CreateList[0].SpellPrefab = prefab;
            return create;
        }

        static GameObject s_WeaponCannon;

        /// <summary>The cannon: it charges, fires a shell that bursts where it ends, and kicks the hero back.</summary>
        public static GameObject WeaponCannon => s_WeaponCannon ? s_WeaponCannon : s_WeaponCannon = BuildWeaponCannon();

        static GameObject s_WeaponQin;

        /// <summary>The qin: its play sends out as many notes as its qi; its ghost flies at enemies and bursts.</summary>
        public static GameObject WeaponQin => s_WeaponQin ? s_WeaponQin : s_WeaponQin = BuildWeaponQin();

        static GameObject s_WeaponAxe;

        /// <summary>The axe: slash (its head hits what it reaches) and throw (the head flies and comes back).</summary>
        public static GameObject WeaponAxe => s_WeaponAxe ? s_WeaponAxe : s_WeaponAxe = BuildWeaponAxe();

        static GameObject s_WeaponBow;

        /// <summary>The bow: held to charge, released to shoot an arrow that falls as it flies.</summary>
        public static GameObject WeaponBow => s_WeaponBow ? s_WeaponBow : s_WeaponBow = BuildWeaponBow();

        /// <summary>
        /// A weapon's common parts: its model, actor (the hero's weapon), hit and hurt, its animator,
        /// the weapon component of type T, and its reload buff with the buff's logic prefab.
        /// </summary>
        static (GameObject go, T weapon, ActorComponentWeaponCommon common) WeaponBase<T>(string name)
            where T : MonoBehaviour
        {
            var go = Prefab(name);
            Build.Go("Model", go.transform);
            // The hero's weapon is kept across stages, as the hero is.
            var acBase = Build.AddFilled<ActorComponentBase>(go);
            (acBase.ActorType, acBase.DestroyOnStageDestroyed) = (ActorType.HlbWeapon, false);
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            var animator = go.AddComponent<ActorComponentWeaponAnimator>();
            animator.MainAnimator = Build.Child<Animator>("Animator", go.transform);
            animator.MainAnimator.gameObject.AddComponent<ALRARO.WbtAnimator>();
            var weapon = Build.AddFilled<T>(go);
            var common = Build.AddFilled<ActorComponentWeaponCommon>(go);
            return (go, weapon, common);
        }

        /// <summary>The weapon's reload buff (the buff asset of this key) with its logic prefab.</summary>
        static TBuff WeaponBuff<TBuff>(ActorComponentWeaponCommon common, string key) where TBuff : Component
        {
            var buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_" + key);
            var logic = Prefab(typeof(TBuff).Name);
            buff.RuntimeLogic = logic;
            // A serialized sound field is never null in Unity: a blank event.
            buff.SfxOnAdd = new AK.Wwise.Event();
            common.WeaponBuff = buff;
            return logic.AddComponent<TBuff>();
        }

        static GameObject BuildWeaponAxe()
        {
            var (go, axe, common) = WeaponBase<WeaponAxe>("WeaponAxe");
            WeaponBuff<RlWeaponAxeReloading>(common, "WeaponAxeReloading");
            // The HUD's qi bar, as wide as the qi's most.
            var ui = Prefab("UiAxe");
            ui.AddComponent<RectTransform>();
            ui.AddComponent<UiAxe>().Slider = Build.Child<RectTransform>("QiBar", ui.transform).gameObject.AddComponent<UnityEngine.UI.Slider>();
            common.UiPrefab = ui;
            axe.SpawnSocket.localPosition = new Vector3(1, 0, 0);
            // The slash's reach: a hit box in front of the hero.
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = new Vector2(4, 1.5f);
            box.transform.localPosition = new Vector3(2, 0, 0);
            box.gameObject.AddComponent<HitBox>();
            common.BaseSkill = Data.WeaponSkill(StaticDataPkSkill.AxeSlash, "AxeSlash", typeof(RlSkill_AxeSlash));
            common.SpecialSkill = Data.WeaponSkill(StaticDataPkSkill.AxeShoot, "AxeShoot", typeof(RlSkill_AxeShoot),
                ("CreateLogic_Active", BuildHuangAxe(), 8));
            return go;
        }

        /// <summary>The thrown axe: it flies, follows the mouse, comes back; it hurts enemies it passes.</summary>
        static GameObject BuildHuangAxe()
        {
            var go = HeroSpell("HuangAxe", true);
            Build.Child<_VeldaRia.Scripts.SimpleRotate>("Rotate", go.transform);
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            var huangAxe = Build.AddFilled<HuangAxe>(go);
            huangAxe.Line.gameObject.AddComponent<AlraroRenderDataSetter>();
            FitAxeForPerks(go);
            return go;
        }

        static GameObject BuildWeaponBow()
        {
            var (go, bow, common) = WeaponBase<WeaponBow>("WeaponBow");
            bow.SpawnSocket.localPosition = new Vector3(1, 0, 0);
            // The aim's predicted arc (a line) and the bow's presentation with its string.
            Build.Child<LineRenderer>("PredictLine", go.transform).gameObject.AddComponent<PredictLine>();
            var presentation = Build.Fill(Build.Child<WeaponBowPresentation>("Presentation", go.transform));
            presentation.BowString = Build.Child<LineRenderer>("BowString", presentation.transform).gameObject.AddComponent<BowString>();
            Build.Fill(presentation.BowString);
            presentation.HighLightSetter = Build.Go("HighLight", presentation.transform).AddComponent<AlraroRenderDataSetter>();
            var arrow = BuildArrow();
            common.BaseSkill = Data.WeaponSkill(StaticDataPkSkill.BowShoot, "BowShoot", typeof(RlSkill_BowShoot),
                ("DefaultCreateLogic", arrow, 24), ("AdvancedCreateLogic", arrow, 24), ("FcqCreateLogic", arrow, 24));
            var shoot = Resources.Load<RlSkill_BowShoot>("RuntimeLogicSkill/RuntimeLogicSkill_BowShoot");
            shoot.FakeArrowPrefab = Build.Go("FakeArrow", go.transform, false);
            // The volley spreads its arrows.
            shoot.AdvancedCreateLogic.CreateList[0].ScatterAngle = 20;
            shoot.AdvancedCreateLogic.CreateList[0].ScatterType = CreateLogic.ScatterTypeEnum.Divided;
            shoot.FcqCreateLogic.CreateList[0].ScatterType = CreateLogic.ScatterTypeEnum.Divided;
            // The empowering buff (the bow's debris) that turns the next shot into a volley; the bow's
            // special skill gives it.
            shoot.Buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_BowDebris");
            shoot.Buff.RuntimeLogic = Prefab("RlBowDebris");
            shoot.Buff.SfxOnAdd = new AK.Wwise.Event();
            common.SpecialSkill = Data.WeaponSkill(StaticDataPkSkill.BowBuff, "BowBuff", typeof(RlSkill_Special));
            Resources.Load<RlSkill_Special>("RuntimeLogicSkill/RuntimeLogicSkill_BowBuff").ActiveBuff = shoot.Buff;
            return go;
        }

        /// <summary>The bow's arrow: it flies under gravity and hurts what it meets, harder the faster it was shot.</summary>
        static GameObject BuildArrow()
        {
            var go = HeroSpell("Arrow", true);
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            Build.Child<BoxCollider2D>("HurtBox", go.transform).gameObject.AddComponent<HurtBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            Build.AddFilled<Arrow>(go);
            return go;
        }

        /// <summary>A weapon's HUD widget (its UiPrefab) of cool-down items: the widget and its blank item template.</summary>
        static (GameObject ui, UiCdItem item) CdItemsUi(ActorComponentWeaponCommon common, string name, string itemName)
        {
            var ui = Prefab(name);
            ui.AddComponent<RectTransform>();
            common.UiPrefab = ui;
            return (ui, Build.Fill(Build.Child<UiCdItem>(itemName, ui.transform, false)));
        }

        static GameObject BuildWeaponCannon()
        {
            var (go, cannon, common) = WeaponBase<WeaponCannon>("WeaponCannon");
            cannon.SpawnSocket.localPosition = new Vector3(1, 0, 0);
            var presentation = Build.Fill(Build.Child<WeaponCannonPresentation>("Presentation", go.transform));
            presentation.Setter = Build.Go("Setter", presentation.transform).AddComponent<AlraroRenderDataSetter>();
            WeaponBuff<RlWeaponCannonReloading>(common, "CannonShellReloading");
            // The HUD's shells: one cool-down item (its cover fills as it reloads) per shell.
            var (ui, item) = CdItemsUi(common, "UiCannon", "Shell");
            ui.AddComponent<UiCannon>().ItemTemplate = item;
            var shell = BuildBulletShell();
            var flame = BlankSpell("CannonFlame");
            common.BaseSkill = CannonSkill(StaticDataPkSkill.CannonShootShellNormal, "CannonShootShellNormal", shell, flame, 1);
            // The special shot: two shells' worth, a shell that scatters debris as it ends.
            common.SpecialSkill = CannonSkill(StaticDataPkSkill.CannonShootShellAdv, "CannonShootShellAdv", BuildBulletShellAdv(), flame, 2);
            return go;
        }

        static StaticDataSkill CannonSkill(int id, string key, GameObject shell, GameObject flame, int cost)
        {
            var skill = Data.WeaponSkill(id, key, typeof(RlSkill_CannoShoot), ("DefaultCreateLogic", shell, 15), ("FlameCreateLogic", flame, 0));
            var logic = Resources.Load<RlSkill_CannoShoot>("RuntimeLogicSkill/RuntimeLogicSkill_" + key);
            logic.CostShellCount = cost;
            logic.KeyForBuff = cost == 1 ? "Normal" : "Adv";
            logic.EventChannelSO = ScriptableObject.CreateInstance<EventChannelSO>();
            logic.EventChannelSO.name = "OnHlbSkillCannon" + logic.KeyForBuff;
            logic.EventChannelSO.Init();
            return skill;
        }

        /// <summary>A spell that only shows (the cannon's empty-click puff): it goes at once.</summary>
        static GameObject BlankSpell(string name)
        {
            var go = HeroSpell(name, false);
            Build.AddFilled<ActorComponentCreatable>(go);
            return go;
        }

        /// <summary>The cannon's shell: a bullet that bursts (the hero's explosion) where it breaks.</summary>
        static GameObject BuildBulletShell()
        {
            var go = BulletBase("BulletShell", new Vector2(0.5f, 0.5f), 500).gameObject;
            var explosion = ScriptableObject.CreateInstance<CreateLogic>();
            explosion.CreateList[0].SpellPrefab = BuildHuangExplosion();
            FitShellExplosionForPerks(explosion.CreateList[0].SpellPrefab);
            Build.AddFilled<BulletShell>(go).ExplosionCreateLogic = explosion;
            return go;
        }

        static GameObject BuildWeaponQin()
        {
            var (go, qin, common) = WeaponBase<WeaponQin>("WeaponQin");
            qin.SpawnSocket.localPosition = new Vector3(1, 0, 0);
            Build.Fill(Build.Child<WeaponQinPresentation>("Presentation", go.transform));
            WeaponBuff<RlWeaponQinReloading>(common, "WeaponQinReloading");
            // The HUD's qi count.
            var ui = Prefab("UiQin");
            ui.AddComponent<RectTransform>();
            ui.AddComponent<UiQin>().Text = Build.Text("QinQi", ui.transform);
            common.UiPrefab = ui;
            common.BaseSkill = Data.WeaponSkill(StaticDataPkSkill.QinPlay, "QinPlay", typeof(RlSkill_QinPlay),
                ("CreateLogic_Active", BuildBulletMusicNote(), 10));
            common.SpecialSkill = Data.WeaponSkill(StaticDataPkSkill.QinGhost, "QinGhost", typeof(RlSkill_QinGhost),
                ("CreateLogic_Active", BuildHuangQinGhost(), 8));
            return go;
        }

        /// <summary>The qin's note: a small bullet that hurts the enemy it meets.</summary>
        static GameObject BuildBulletMusicNote()
        {
            var go = BulletBase("BulletMusicNote", new Vector2(0.5f, 0.5f), 120).gameObject;
            Build.AddFilled<BulletMusicNote>(go);
            return go;
        }

        /// <summary>The qin's ghost: it seeks the enemies ahead, bursts on each hit and shrinks till it goes.</summary>
        static GameObject BuildHuangQinGhost()
        {
            var go = HeroSpell("HuangQinGhost", true);
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            var ghost = go.AddComponent<HuangQinGhost>();
            // The box that eats notes (it grows the ghost) and the burst's box (abstract in the
            // inspector's type: boxes here).
            ghost.EatBox = Build.Child<BoxCollider2D>("EatBox", go.transform);
            var burst = Build.Child<BoxCollider2D>("ExplosionBox", go.transform);
            burst.size = new Vector2(3, 3);
            ghost.ExplosionBox = burst;
            Build.Fill(ghost);
            ghost.TrackLogicExecutor = Build.Child<LineRenderer>("Track", go.transform).gameObject.AddComponent<TrackLogic>();
            ghost.TrackLogicExecutor.gameObject.AddComponent<AlraroRenderDataSetter>();
            Build.Fill(ghost.TrackLogicExecutor);
            ghost.SplitCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
            ghost.SplitCreateLogic.CreateList[0].SpellPrefab = go;
            return go;
        }
    }
}
