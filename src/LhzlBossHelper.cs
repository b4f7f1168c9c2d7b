/*
 * Utility calls for a boss. InitClones poses each clone's Spine skeleton like the original: the
 * same rotation, the original's world scale as its local scale, the initial skin and the animation
 * name. Update(0) then applies the pose and timeScale 0 freezes it. DespawnField forces each given
 * Field over, and FollowHead moves each still-existing object onto HeadTransform.
 */
using UnityEngine;

public class LhzlBossHelper : MonoBehaviour
{
    public Transform HeadTransform;
    public GameObject OriginObject;

    public void InitClones(GameObject[] clones)
    {
        foreach (var clone in clones)
        {
            var srcSkeletonAnimation = OriginObject.GetComponent<Spine.Unity.SkeletonAnimation>();
            var cloneSkeletonAnimation = clone.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            var srcTr = srcSkeletonAnimation.transform;
            var cloneTr = cloneSkeletonAnimation.transform;
            cloneTr.rotation = srcTr.rotation;
            cloneTr.localScale = srcTr.lossyScale;
            cloneSkeletonAnimation.skeleton.SetSkin(srcSkeletonAnimation.initialSkinName);
            cloneSkeletonAnimation.AnimationName = srcSkeletonAnimation.AnimationName;
            cloneSkeletonAnimation.Update(0);
            cloneSkeletonAnimation.timeScale = 0;
        }
    }

    public void DespawnField(GameObject[] goes)
    {
        foreach (var field in goes)
        {
            field.GetComponent<Field>().ForceOver();
        }
    }

    public void FollowHead(GameObject[] goes)
    {
        foreach (var go in goes)
        {
            if (go)
            {
                go.transform.position = HeadTransform.position;
            }
        }
    }
}
