using _VeldaRia.Scripts;
using ALRARO.Tools;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The themes' own stages: the Gobi stage (the standard layout under a desert background whose
    /// mountains, rocks and sun StageBgGobi sets up by step, drifting clouds, two parallax layers),
    /// the mountain stage (StageRandomizerMountain and its placer's rows of meltable one-way platforms
    /// and solid footholds, rain that lightning lights up), the mountain's up-flow stage (the same
    /// with StageComponentUpFlow's updrafts) and the chef's peace stage (StageComponentPeace: no
    /// fight, the chef and the map friend).
    /// </summary>
    public static partial class Prefabs
    {
        static Sprite BlankSprite => Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));

        public static GameObject BuildGobiStage()
        {
            var go = BuildCombatStage("GobiStage", true);
            var parallax = go.transform.Find("Parallax").GetComponent<ParallaxScrolling>();
            var far = Build.Go("Far", parallax.transform).transform;
            var near = Build.Go("Near", parallax.transform).transform;
            parallax.AllLayers = new[]
            {
                new ParallaxScrolling.Layer { Trans = far, FarScale = 0.8f },
                new ParallaxScrolling.Layer { Trans = near, FarScale = 0.3f },
            };

            var bg = Build.Child<StageBgGobi>("BgGobi", parallax.transform);
            bg.Mountain0 = Build.Child<SpriteRenderer>("Mountain0", far).transform;
            bg.Mountain1 = Build.Child<SpriteRenderer>("Mountain1", far).transform;
            bg.Sun = Build.Child<SpriteRenderer>("Sun", far).transform;
            bg.AllRock = new Transform[3];
            for (int i = 0; i < bg.AllRock.Length; i++)
            {
                var rock = Build.Child<SpriteRenderer>("Rock" + i, near);
                rock.transform.localPosition = new Vector3(-10 + 10 * i, 1, 0);
                rock.gameObject.AddComponent<RandomSprite>().AllSprite = new[] { BlankSprite, BlankSprite };
                var tint = rock.gameObject.AddComponent<RandomColor>();
                (tint.C0, tint.C1, tint.SrArr, tint.PsArr) = (new Color(0.9f, 0.8f, 0.6f), new Color(0.7f, 0.5f, 0.3f), new[] { rock }, new ParticleSystem[0]);
                bg.AllRock[i] = rock.transform;
            }
            bg.AllRuins = new[] { Build.Child<SpriteRenderer>("Ruins", near).transform };

            var clouds = Build.Child<HorizontalScrollAnimator>("Clouds", far);
            var slices = new System.Collections.Generic.List<Transform>();
            for (int i = 0; i < 2; i++)
            {
                slices.Add(Build.Child<SpriteRenderer>("Cloud" + i, clouds.transform).transform);
                slices[i].localPosition = new Vector3(-15 + 30 * i, 12, 0);
            }
            SetField(clouds, "Slices", slices);
            SetField(clouds, "Speed", 1f);
            SetField(clouds, "LeftPos", -30f);
            SetField(clouds, "RightPos", 30f);
            return go;
        }

        /// <summary>The mountain stage; with upFlow, updrafts rise from the ground while the fight lasts.</summary>
        public static GameObject BuildMountainStage(bool upFlow)
        {
            var go = BuildCombatStage(upFlow ? "MountainUpFlowStage" : "MountainStage", false);
            go.AddComponent<StageRandomizerMountain>();
            var placer = Build.Child<PlatformPlacerMountain>("PlatformPlacerMountain", go.transform);
            placer.Width = 24;
            placer.PlatformPrefabs = new[] { MountainPlatform(4), MountainPlatform(6), MountainFootHold() };

            var rain = Build.Child<ParticleSystem>("Rain", go.transform);
            rain.gameObject.AddComponent<ParticleSystemRenderer>();
            var mountain2 = Build.Child<LeihouMountain2>("LeihouMountain2", go.transform);
            mountain2.RainPsr = rain.GetComponent<ParticleSystemRenderer>();
            var thunder = mountain2.gameObject.AddComponent<RandomTriggerEvent>();
            thunder.Event = EventChannelBus.Lib.OnMountain2Lightning;
            var lightning = Build.Child<LightningItem>("Lightning", go.transform);
            lightning.RandomPosX = true;
            lightning.AllSetter = new AlraroRenderDataSetter[3];
            for (int i = 0; i < lightning.AllSetter.Length; i++)
            {
                var bolt = Build.Child<SpriteRenderer>("Bolt" + i, lightning.transform);
                bolt.transform.localPosition = new Vector3(0, 15, 0);
                lightning.AllSetter[i] = bolt.gameObject.AddComponent<AlraroRenderDataSetter>();
            }

            if (upFlow)
            {
                go.AddComponent<StageComponentUpFlow>().UpFlowCreateLogic = ScriptableObject.CreateInstance<CreateLogic>();
                go.GetComponent<StageComponentUpFlow>().UpFlowCreateLogic.CreateList[0].SpellPrefab = BuildUpFlow();
            }
            return go;
        }

        /// <summary>A meltable one-way platform of this width (it fades away at the fight's end), with an OnPlatform socket.</summary>
        static GameObject MountainPlatform(float width)
        {
            var platform = Build.Child<Platform>("MountainPlatform" + width, Root);
            platform.gameObject.layer = LayerMask.NameToLayer("OneWayPlatform");
            platform.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, 0.5f);
            platform.ReferenceWidth = width;
            var floor = Build.Child<SpriteRenderer>("Floor", platform.transform);
            platform.CreateSplatMaskFrom = floor.gameObject;
            var tint = floor.gameObject.AddComponent<RandomColor>();
            (tint.C0, tint.C1, tint.SrArr, tint.PsArr) = (new Color(0.6f, 0.7f, 0.6f), new Color(0.4f, 0.5f, 0.5f), new[] { floor }, new ParticleSystem[0]);
            platform.gameObject.AddComponent<PlatformMeltable>();
            platform.gameObject.AddComponent<PlatformInfo>().Width = width;
            var socket = Build.Go("OnPlatform", platform.transform);
            socket.tag = "SocketMarker";
            socket.transform.localPosition = new Vector3(0, 1, 0);
            return platform.gameObject;
        }

        /// <summary>A foothold: a solid rock two wide whose box its two markers size; it stays at the fight's end.</summary>
        static GameObject MountainFootHold()
        {
            var platform = Build.Child<Platform>("MountainFootHold", Root);
            platform.gameObject.layer = HyLayer.Layer_NormalPlatform;
            platform.gameObject.AddComponent<BoxCollider2D>();
            platform.ReferenceWidth = 2;
            var rock = Build.Child<SpriteRenderer>("Floor", platform.transform);
            platform.CreateSplatMaskFrom = rock.gameObject;
            // Its anchor for a random shift within a unit (the editor's placement tool).
            rock.gameObject.AddComponent<PlatformRandomOffset>();
            platform.gameObject.AddComponent<FootHold>();
            platform.gameObject.AddComponent<PlatformInfo>().Width = 2;
            var box = Build.AddFilled<OverrideBoxCollider>(platform.gameObject);
            ((Transform)GetField(box, "BoundMinPosition")).localPosition = new Vector3(-1, -0.5f, 0);
            ((Transform)GetField(box, "BoundMaxPosition")).localPosition = new Vector3(1, 0.5f, 0);
            return platform.gameObject;
        }

        /// <summary>An updraft: a pooled spell whose column (2 wide, 8 high) warns, then lifts the hero and the enemies in it.</summary>
        static GameObject BuildUpFlow()
        {
            var go = HeroSpell("UpFlow", false);
            go.GetComponent<ActorComponentBase>().ActorType = ActorType.Static;
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = new Vector2(2, 8);
            box.offset = new Vector2(0, 4);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentCreatable>(go).ChangeModelRotationByStartDir = false;
            var upFlow = Build.AddFilled<UpFlow>(go);
            upFlow.EffectActive = Build.Child<EffectController>("EffectActive", go.transform);
            upFlow.EffectWarning = Build.Child<EffectController>("EffectWarning", go.transform);
            upFlow.EffectActive.FadeParticleSystem = upFlow.EffectWarning.FadeParticleSystem = new ParticleSystemRenderer[0];
            return go;
        }

        /// <summary>The chef's peace stage: the combat stage's ground and sockets, with no fight.</summary>
        public static GameObject BuildPeaceStage()
        {
            var go = BuildCombatStage("PeaceStage", true, false);
            go.AddComponent<StageComponentPeace>();
            return go;
        }
    }
}
