using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The hero's fight parts as its prefab's inspector sets them: the platform controller stands
        /// on both platform layers and drops through the one-way ones; the hurt box is on the hurt-box
        /// layer; the actor is the hero.
        /// </summary>
        static void FitHeroForFight(GameObject hero)
        {
            var controller = hero.GetComponent<HyPlatformController>();
            controller.StaticLayerMask = HyLayer.LayerMask_Platform;
            controller.OneWayLayerMask = HyLayer.LayerMask_OnlyOneWayPlatform;
            FitActor(hero, ActorType.Hlb);
            // The controller moves the hero itself: its body is kinematic.
            hero.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            // The hit box its stomp hits with.
            Build.Child<BoxCollider2D>("HitBox", hero.transform).gameObject.AddComponent<HitBox>();
            // The pull on the collectables (coins) about it, which RlAddAttractRadius widens.
            var attract = hero.AddComponent<ActorComponentAttractCollectable>();
            attract.CenterTransform = hero.GetComponent<HuangLaoBing>().CenterSocket;
            attract.BeforeAttract = new UnityEngine.Events.UnityEvent<ActorComponentBase>();
            // The burst of air at the end of an execute or a stun.
            var explosion = ScriptableObject.CreateInstance<CreateLogic>();
            explosion.CreateList[0].SpellPrefab = BuildHuangExplosion();
            hero.GetComponent<HuangLaoBing>().HuangExplosionCreateLogic = explosion;
            // The hat (its sprite the costume's, blank) and the hat throw that flings it.
            hero.GetComponent<HuangLaoBingCosplay>().All[0].Hat =
                Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
            var hat = ScriptableObject.CreateInstance<CreateLogic>();
            hat.CreateList[0].SpellPrefab = BuildHuangHat();
            Resources.Load<RlSkill_HatThrow>("RuntimeLogicSkill/RuntimeLogicSkill_HatThrow").HatCreateLogic = hat;
            // The execute's burst that breaks a lock.
            Resources.Load<RlSkill_Execute>("RuntimeLogicSkill/RuntimeLogicSkill_Execute").UnlockCreateLogic = explosion;
            // The presentation's animator follows a time scale (the execute moment slows it).
            ((Animator)GetField(hero.GetComponent<HuangLaoBingPresentation>(), "Animator")).gameObject.AddComponent<ALRARO.WbtAnimator>();
            FitHeroForUlt(hero);
        }

        /// <summary>
        /// The camera rig's fight parts: the main camera's tag (Camera.main, the on-screen checks) and
        /// the effects of the execute and hurt moments (vignette, radial blur, shake, focus) with their volume.
        /// </summary>
        static void FitCameraForFight(CameraManager cm)
        {
            cm.MainCam.tag = "MainCamera";
            var volume = Build.Child<UnityEngine.Rendering.Volume>("Volume", cm.transform);
            volume.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
            volume.sharedProfile.Add<UnityEngine.Rendering.Universal.Vignette>();
            volume.sharedProfile.Add<UnityEngine.Rendering.Universal.ColorLookup>();
            volume.sharedProfile.Add<RadialBlur>();
            cm.gameObject.AddComponent<CameraEffect_Vignette>();
            cm.gameObject.AddComponent<CameraEffect_ColorLut>();
            cm.gameObject.AddComponent<CameraEffect_RadialBlur>();
            cm.gameObject.AddComponent<CameraEffect_Shake>().VirtualCams = new Cinemachine.CinemachineVirtualCamera[0];
            Build.AddFilled<CameraEffect_CheapFocus>(cm.gameObject);
        }

        /// <summary>
        /// The HUD's fight widgets: the special skill's icon with its cool-down fill, and the weapon
        /// widget that shows the equipped weapon's own UI.
        /// </summary>
        static void FitWidgetsForFight(HyUiWidgets widgets)
        {
            var skill = Build.Child<UiSkillWidget>("SkillWidget", widgets.Skill.Ui);
            skill.SkillIcon = Build.Fill(Build.Child<SkillIcon>("SkillIcon", skill.transform));
            Build.Child<UiWeaponWidge>("WeaponWidge", widgets.WeaponWidget.Ui);
        }

        /// <summary>
        /// An enemy's actor type, its hurt box (on the hurt-box layer, of flesh) and its body, which
        /// its movement moves (kinematic).
        /// </summary>
        static void FitEnemyForFight(GameObject enemy)
        {
            FitActor(enemy, ActorType.Enemy);
            enemy.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }

        static void FitActor(GameObject go, ActorType type)
        {
            go.GetComponent<ActorComponentBase>().ActorType = type;
            foreach (var box in go.GetComponentsInChildren<HurtBox>(true))
            {
                box.gameObject.layer = HyLayer.Layer_HurtBox;
                box.BoxSurfaceType = BoxSurfaceType.Flesh;
            }
        }

        static GameObject s_WeaponQiang;

        /// <summary>The spear, behind its lock: its shoot and stab skills, its qi buff and the HUD's qi slots.</summary>
        public static GameObject WeaponQiang => s_WeaponQiang ? s_WeaponQiang : s_WeaponQiang = BuildWeaponQiang();

        /// <summary>
        /// The systems' fight parts: the moments' helper, the ink splats, the hat's trail and the damage
        /// numbers' prefab (PopupText with its text and icon, one blank skin per style).
        /// </summary>
        static void FitSystemsForFight(GameObject systems)
        {
            // The moments' helper point, which the camera looks at during the execute moment.
            systems.GetComponent<MomentController>().Helper = Build.Go("MomentHelper", systems.transform).transform;
            // The ink splats the dead leave (particles, blank).
            Build.Fill(Build.Child<InkSplatManager>("InkSplatManager", systems.transform));
            // The hat's trail takes the hat's texture.
            var vfx = systems.GetComponent<VfxManager>();
            vfx.VfxPrefabLib.Arr[vfx.VfxPtrLib.TrailHuangHat.Id].AddComponent<HuangHatTrail>().All = new ParticleSystemRenderer[0];
            var popups = systems.GetComponent<PopupTextSystem>();
            var go = Prefab("PopupText");
            var text = Build.AddFilled<PopupText>(go);
            foreach (var f in typeof(PopupText).GetFields())
            {
                if (f.FieldType == typeof(PopupText.Skin))
                {
                    f.SetValue(text, new PopupText.Skin());
                }
            }
            popups.Prefab = go;
        }

        static GameObject BuildWeaponQiang()
        {
            var (go, qiang, common) = WeaponBase<WeaponQiang>("WeaponQiang");
            Build.Fill(Build.Child<WeaponQiangPresentation>("Presentation", go.transform));
            qiang.SpawnSocket.localPosition = new Vector3(1, 0, 0);
            common.BaseSkill = Data.QiangSkill(StaticDataPkSkill.QiangShoot, "QiangShoot", BuildBulletQiang());
            common.SpecialSkill = Data.QiangSkill(StaticDataPkSkill.QiangStab, "QiangStab", null);
            WeaponBuff<RlWeaponQiangReloading>(common, "WeaponQiangReloading");
            // The HUD's qi: one cool-down item per qi slot, full, filling or empty.
            var (ui, item) = CdItemsUi(common, "UiQiang", "QiSlot");
            ui.AddComponent<UiQiang>().ItemTemplate = item;
            return go;
        }

        /// <summary>The hero's burst: a round explosion that pushes and hurts what is near.</summary>
        static GameObject BuildHuangExplosion()
        {
            var go = HeroSpell("HuangExplosion", false);
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentCreatable>(go);
            var explosion = Build.AddFilled<Explosion>(go);
            explosion.DefaultRadius = 1.5f;
            explosion.DefaultDamage = 100;
            explosion.DefaultForce = 5;
            explosion.Vfx = BlankVfx();
            explosion.Sfx = new AK.Wwise.Event();
            return go;
        }

        /// <summary>The hero's hat: it flies out spinning, hits enemies, stays, then comes back.</summary>
        static GameObject BuildHuangHat()
        {
            var go = HeroSpell("HuangHat", true);
            Build.Child<_VeldaRia.Scripts.SimpleRotate>("Rotate", go.transform);
            Build.Child<BoxCollider2D>("HitBox", go.transform).gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            Build.AddFilled<HuangHat>(go);
            return go;
        }

        /// <summary>The first blank effect of VfxManager's library.</summary>
        internal static VfxPtrSO BlankVfx()
        {
            var vfx = ScriptableObject.CreateInstance<VfxPtrSO>();
            vfx.Id = 0;
            return vfx;
        }

        /// <summary>
        /// A spell of the hero's: its model and actor base, and, for one that flies, a body moved by
        /// its scripts.
        /// </summary>
        static GameObject HeroSpell(string name, bool kinematicBody)
        {
            var go = Prefab(name);
            if (kinematicBody)
            {
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            }
            Build.Go("Model", go.transform);
            Build.AddFilled<ActorComponentBase>(go).ActorType = ActorType.HlbSpell;
            return go;
        }

        /// <summary>
        /// A bullet: a kinematic body with one hit box of the given size that hurts what it meets and
        /// breaks on the hit; it flies free of the floor's reset.
        /// </summary>
        static Bullet BulletBase(string name, Vector2 size, int damage)
        {
            var go = HeroSpell(name, true);
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = size;
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentMovement>(go).TeleportWhenUnder0 = false;
            Build.AddFilled<ActorComponentCreatable>(go);
            var bullet = Build.AddFilled<Bullet>(go);
            bullet.HitDamage = damage;
            bullet.BreakOnHit = true;
            bullet.StartSfx = new AK.Wwise.Event();
            bullet.EndSfx = new AK.Wwise.Event();
            return bullet;
        }

        /// <summary>The spear's shot: a short-lived bullet.</summary>
        static GameObject BuildBulletQiang()
        {
            var go = BulletBase("BulletQiang", new Vector2(1, 0.5f), 300).gameObject;
            Build.AddFilled<BulletQiang>(go);
            return go;
        }
    }

    public static partial class Data
    {
        /// <summary>
        /// A spear skill: its runtime logic with short blank clips and, for the shot, the create logic
        /// that fires the bullet.
        /// </summary>
        public static StaticDataSkill QiangSkill(int id, string key, GameObject bullet)
        {
            s_SkillLogic[key] = id == StaticDataPkSkill.QiangShoot ? typeof(RlSkill_QiangShoot) : typeof(RlSkill_QiangStab);
            var skill = Skill(id, key);
            skill.DefaultCd = 1;
            var logic = Resources.Load<RuntimeLogicSkill>("RuntimeLogicSkill/RuntimeLogicSkill_" + key);
            foreach (var name in new[] { "ClipIdle", "ClipStartup", "ClipActive", "ClipRecovery" })
            {
                logic.GetType().GetField(name).SetValue(logic, new AnimationClip { name = key + name, length = 0.1f });
            }
            // The skill's effects: the first blank effect of VfxManager's library.
            var vfx = Prefabs.BlankVfx();
            foreach (var f in logic.GetType().GetFields())
            {
                if (f.FieldType == typeof(VfxPtrSO))
                {
                    f.SetValue(logic, vfx);
                }
            }
            if (bullet)
            {
                var create = ScriptableObject.CreateInstance<CreateLogic>();
                create.CreateList[0].SpellPrefab = bullet;
                create.CreateList[0].MinSpeed = create.CreateList[0].MaxSpeed = 20;
                ((RlSkill_QiangShoot)logic).CreateLogic_Active = create;
            }
            return skill;
        }
    }
}
