/*
 * Moves each background layer in LateUpdate by the camera's offset from a fixed pivot, scaled per
 * layer, to create parallax. The vertical offset is further scaled by VerticalFarScaleMultiplier.
 * Using LateUpdate means the camera's position for the frame is already set.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class ParallaxScrolling : MonoBehaviour
{
    [FormerlySerializedAs("SkillFriendCampParent")]
    public Transform FriendFarCampParent;
    
    public Vector2 PivotPosInWorldSpace = new Vector2(0, 5);
    public Camera MainCamera;
    public float VerticalFarScaleMultiplier = 0.5f;

    public Layer[] AllLayers;

    void OnEnable()
    {
        // Re-fetched on each enable, so a field set in the Inspector is replaced by Camera.main.
        MainCamera = Camera.main;
    }

    void LateUpdate()
    {
        Vector3 camPos = MainCamera
            ? MainCamera.transform.position
            : (Vector3)PivotPosInWorldSpace;
        UpdateScrollLayers(camPos);
    }

    public void UpdateScrollLayers(Vector2 camPos)
    {
        for (int i = 0; i < AllLayers.Length; i++)
        {
            Layer layer = AllLayers[i];

            Vector2 pos;
            pos.x = (camPos - PivotPosInWorldSpace).x * layer.FarScale;
            // Example: camera (10, 7), pivot (0, 5), FarScale 0.5, multiplier 0.5 gives (5, 0.5).
            pos.y = (camPos - PivotPosInWorldSpace).y * layer.FarScale * VerticalFarScaleMultiplier;

            layer.Trans.localPosition = pos;
        }
    }

    [Serializable]
    public class Layer
    {
        public Transform Trans;

        /// <summary>
        /// A negative FarScale moves the layer against the camera; 0 keeps it fixed in local space.
        /// </summary>
        [Range(-1, 1)]
        public float FarScale = 1;
    }
}
