using Cinemachine;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The camera rig's tree as the prefab nests it: the brain on the main camera; Root holds Title
        /// and Playing, Playing holds Execute, CloseUp, BossEnter and Free, Free holds FriendNear
        /// (on the friend point) and Normal (on the hero's point); both of these are kept inside the
        /// stage's camera bound (a composite of one box that SetConfiner sizes) and shaken by their
        /// noise. The ceremony effects (lens distortion, bloom) sit beside the other effects.
        /// </summary>
        static void FitCameraTree(CameraManager cm)
        {
            cm.MainCam.gameObject.AddComponent<CinemachineBrain>();
            var tree = cm.MixingTree;
            Nest(tree.Layer0_Root, tree.Layer1_Title, tree.Layer1_Playing);
            Nest(tree.Layer1_Playing, tree.Layer2_Execute, tree.Layer2_CloseUp, tree.Layer2_BossEnter, tree.Layer2_Free);
            Nest(tree.Layer2_Free, tree.Layer3_FriendNear, tree.Layer3_Normal);
            tree.Layer3_Normal.Follow = cm.PointHuangLaoBing;
            tree.Layer3_FriendNear.Follow = cm.PointCurrentFriend;

            var bound = Build.Child<CompositeCollider2D>("CameraBound", cm.transform);
            bound.gameObject.layer = 2;
            bound.isTrigger = true;
            Build.Child<BoxCollider2D>("Box", bound.transform).isTrigger = true;
            var shaken = new[] { tree.Layer3_Normal, tree.Layer3_FriendNear };
            foreach (var vcam in shaken)
            {
                vcam.gameObject.AddComponent<CinemachineConfiner2D>().m_BoundingShape2D = bound;
                vcam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            }
            cm.GetComponent<CameraEffect_Shake>().VirtualCams = shaken;

            var profile = cm.GetComponentInChildren<UnityEngine.Rendering.Volume>(true).sharedProfile;
            profile.Add<UnityEngine.Rendering.Universal.LensDistortion>();
            profile.Add<UnityEngine.Rendering.Universal.Bloom>();
            cm.gameObject.AddComponent<CameraEffect_LensDistortion>();
            cm.gameObject.AddComponent<CameraEffect_Bloom>();
        }

        /// <summary>
        /// The combat stage's look: a wider view than the lobby's and a dusky ink on its plain objects.
        /// </summary>
        static void FitCombatStageLook(StageConfig config)
        {
            config.CameraSize = 8;
            config.AmbientColor_Other = new Color(0.8f, 0.7f, 0.6f);
        }

        static void Nest(CinemachineMixingCamera parent, params CinemachineVirtualCameraBase[] children)
        {
            foreach (var child in children)
            {
                child.transform.SetParent(parent.transform, false);
            }
        }
    }
}
