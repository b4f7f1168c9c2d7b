using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        static GameObject s_GunSight;

        /// <summary>
        /// The execute skill's gun sight: ExecuteAim with its line and aim renderers (blank).
        /// </summary>
        public static GameObject GunSight => s_GunSight ? s_GunSight : s_GunSight = BuildGunSight();

        static GameObject BuildGunSight()
        {
            var go = Prefab("GunSight");
            var aim = go.AddComponent<ExecuteAim>();
            aim.Line = Build.Child<LineRenderer>("Line", go.transform);
            aim.LineSetter = aim.Line.gameObject.AddComponent<AlraroRenderDataSetter>();
            var sight = Build.Child<SpriteRenderer>("Aim", go.transform);
            aim.Aim = sight.gameObject.AddComponent<AlraroRenderDataSetter>();
            return go;
        }
    }
}

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// VfxManager's two libraries: one pointer per effect field (its Id the index into the prefab
        /// array) and one blank effect prefab (VfxObject with a ParticleSystem) per pointer.
        /// </summary>
        static void FillVfx(VfxManager vfx)
        {
            vfx.VfxPtrLib = new VfxPtrLib();
            var prefabs = new System.Collections.Generic.List<GameObject>();
            foreach (var f in typeof(VfxPtrLib).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (f.FieldType != typeof(VfxPtrSO))
                {
                    continue;
                }
                var ptr = ScriptableObject.CreateInstance<VfxPtrSO>();
                ptr.name = f.Name;
                ptr.Id = prefabs.Count;
                f.SetValue(vfx.VfxPtrLib, ptr);
                var go = Prefab("Vfx_" + f.Name);
                go.AddComponent<ParticleSystem>();
                var level = go.AddComponent<VfxVisualLevel>();
                level.AllScale = new VfxVisualLevel.ScaleWrapper[0];
                level.AllBurstScale = new VfxVisualLevel.BurstCountWrapper[0];
                go.AddComponent<VfxObject>();
                prefabs.Add(go);
            }
            vfx.VfxPrefabLib = new VfxPrefabLib { Arr = prefabs.ToArray() };
        }
    }
}

namespace Start
{
    public static partial class Prefabs
    {
        static GameObject s_Weapon;
        static GameObject s_BlankPerkLogic;

        /// <summary>The starting weapon's prefab (the hero's default and the Default weapon's).</summary>
        public static GameObject Weapon => s_Weapon ? s_Weapon : s_Weapon = BuildWeapon();

        /// <summary>A perk's runtime logic that does nothing: an empty object.</summary>
        public static GameObject BlankPerkLogic => s_BlankPerkLogic ? s_BlankPerkLogic : s_BlankPerkLogic = Prefab("BlankPerkLogic");
    }
}

namespace Start
{
    public static partial class Prefabs
    {
        const System.Reflection.BindingFlags FieldFlags =
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        /// <summary>Sets a serialized field by name, as the editor's inspector would.</summary>
        static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, FieldFlags).SetValue(target, value);

        static object GetField(object target, string name) => target.GetType().GetField(name, FieldFlags).GetValue(target);
    }
}
