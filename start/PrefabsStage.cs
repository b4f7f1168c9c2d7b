using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.U2D;

namespace Start
{
    public static partial class Prefabs
    {
        static GameObject s_CombatStage;

        /// <summary>The run's combat stage.</summary>
        public static GameObject CombatStage => s_CombatStage ? s_CombatStage : s_CombatStage = BuildCombatStage();

        /// <summary>
        /// A combat stage, laid out by StageRandomizerStandard: the terrain that TerrainGenerator shapes
        /// (its OnGround sockets), two placers that each put one platform group (a one-way platform with
        /// an OnPlatform socket), the fixed sockets (hero, map friend, main and side vendors, grunts), the
        /// parallax root that holds the far camps; StageComponentCombat runs the fight.
        /// </summary>
        static GameObject BuildCombatStage() => BuildCombatStage("CombatStage", true);

        /// <summary>A stage of this name, with the standard layout or with none (the caller adds its own), and with or without the fight.</summary>
        static GameObject BuildCombatStage(string name, bool standardLayout, bool fight = true)
        {
            var go = Prefab(name);
            go.AddComponent<StageComponentBase>();
            var config = go.AddComponent<StageConfig>();
            config.StageBoundSize = new Vector2(40, 20);
            config.CameraBoundSize = new Vector2(40, 20);
            FitCombatStageLook(config);

            var terrain = Build.Child<HyTerrain>("Terrain", go.transform);
            terrain.gameObject.layer = HyLayer.Layer_NormalPlatform;
            terrain.TerrainCollider = terrain.gameObject.AddComponent<PolygonCollider2D>();
            terrain.HurtBoxCollider = Build.Child<PolygonCollider2D>("TerrainHurtBox", terrain.transform);
            terrain.SpriteShapeCtrl = terrain.gameObject.AddComponent<SpriteShapeController>();
            terrain.SocketContainer = Build.Go("TerrainSockets", terrain.transform).transform;
            var generator = terrain.gameObject.AddComponent<TerrainGenerator>();
            generator.Terrain = terrain;

            if (standardLayout)
            {
                var randomizer = go.AddComponent<StageRandomizerStandard>();
                randomizer.PlatformGroups = new[] { PlatformGroupPrefab(4), PlatformGroupPrefab(6) };
                for (int i = 0; i < 2; i++)
                {
                    var placer = Build.Child<PlatformPlacer>("PlatformPlacer" + i, go.transform);
                    placer.transform.localPosition = new Vector3(i == 0 ? -6 : 6, 4, 0);
                    placer.LocationBounds = new Bounds(Vector3.zero, new Vector3(4, 1, 0));
                }
            }

            var sockets = go.AddComponent<StageSocketManager>();
            sockets.SocketContainer = Build.Go("Sockets", go.transform).transform;
            Socket(sockets, "Hlb", 0, 2);
            Socket(sockets, "Friend_Teleport", 0, 2);
            Socket(sockets, "Friend_Main", -4, 2);
            Socket(sockets, "Friend_Side", 4, 2);
            // Where the grunts appear: over the ground (the terrain rises to 1) to the right, out of
            // the hero's safe radius.
            Socket(sockets, "Enemy", 12, 1.2f);

            var parallax = Build.Child<ParallaxScrolling>("Parallax", go.transform);
            parallax.FriendFarCampParent = Build.Go("FarCamps", parallax.transform).transform;
            parallax.AllLayers = new ParallaxScrolling.Layer[0];

            if (fight)
            {
                go.AddComponent<StageComponentCombat>();
            }
            return go;
        }

        /// <summary>A platform group of this width: one one-way platform with an OnPlatform socket above it.</summary>
        static PlatformGroup PlatformGroupPrefab(float width)
        {
            var group = Build.Child<PlatformGroup>("PlatformGroup" + width, Root);
            group.Width = width;
            group.Offsets = new PlatformGroupOffset[0];
            var platform = Build.Child<BoxCollider2D>("Platform", group.transform);
            platform.size = new Vector2(width, 0.5f);
            platform.gameObject.layer = LayerMask.NameToLayer("OneWayPlatform");
            platform.gameObject.AddComponent<Platform>().CreateSplatMaskFrom = Build.Child<SpriteRenderer>("Floor", platform.transform).gameObject;
            platform.gameObject.AddComponent<_VeldaRia.Scripts.PlatformInfo>().Width = width;
            var socket = Build.Go("OnPlatform", group.transform);
            socket.tag = "SocketMarker";
            socket.transform.localPosition = new Vector3(0, 1, 0);
            group.SocketCount = 1;
            return group;
        }
    }
}
