/*
 * Holds per-stage settings: camera and stage bounds, camera size and ambient colors. In the editor
 * it draws gizmos outlining both bounds.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class StageConfig : MonoBehaviour
{
    /// <summary>
    /// FormerlySerializedAs keeps values that were saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("CameraBound")]
    public Vector2 CameraBoundSize = new Vector2(32f, 18f);

    public float CameraSize = 6.5f;
    
    [FormerlySerializedAs("StageBound")]
    public Vector2 StageBoundSize = new Vector2(32f, 32f);

    public Color AmbientColor_Other = Color.white;
    
    public Color AmbientColor_Hlb = Color.white;
    
    public Color AmbientColor_Npc = Color.white;
    
    public Color AmbientColor_FriendEye = Color.white;
    
    public Color AmbientColor_FriendCampsite = Color.white;
    
    public Color AmbientColor_FriendCampsiteSeparator = Color.white;
    
    public Color AmbientColor_Bark = Color.white;
    
    public Color AmbientColor_SplatNormal = Color.black;
    public Color AmbientColor_SplatNormal1 = Color.black;
    public Color AmbientColor_SplatOneWay = Color.black;
    public Color AmbientColor_SplatOneWay1 = Color.black;

    public Color PredictLineColor = new Color(0.7f, 0.67f, 0.21f, 0.7f);

    public Color UiBottomImageColor = new Color(0.7f, 0.67f, 0.21f, 0.7f);


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Both boxes rest on y 0 and are centered on x 0; for example, the default 32 by 18 camera
        // bound spans x -16 to 16 and y 0 to 18.
        Gizmos.DrawWireCube(new Vector2(0, CameraBoundSize.y / 2f), CameraBoundSize);
        
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(new Vector2(0, StageBoundSize.y / 2), StageBoundSize);
        
        Gizmos.color = Color.red;
    }
}
