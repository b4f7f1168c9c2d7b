/*
 * Holds the parts of one sprite-shape terrain piece. It adds named, tagged marker objects under
 * SocketContainer and rebakes the mesh and collider, copying the terrain outline onto the hurt
 * box.
 */
using UnityEngine;
using UnityEngine.U2D;

public class HyTerrain : MonoBehaviour
{
    public SpriteShapeController SpriteShapeCtrl;
    public PolygonCollider2D TerrainCollider;
    public PolygonCollider2D HurtBoxCollider;
    public Transform SocketContainer;

    public void AddSocket(string socketKey, Vector3 point)
    {
        GameObject g = new GameObject(socketKey);
        g.tag = "SocketMarker";
        g.transform.SetParent(SocketContainer);
        g.transform.position = point;
    }

    public void Bake()
    {
        SpriteShapeCtrl.RefreshSpriteShape();
        SpriteShapeCtrl.BakeMesh();
        SpriteShapeCtrl.BakeCollider();
        // Runs after BakeCollider so the hurt box receives the newly generated outline.
        HurtBoxCollider.points = TerrainCollider.points;
    }
}
