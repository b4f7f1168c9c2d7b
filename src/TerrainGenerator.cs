using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays a random ground outline across the stage into its HyTerrain, with sockets on top of it,
/// then tells the stage's event handlers that the terrain is there.
/// </summary>
public class TerrainGenerator : MonoBehaviour
{
    public HyTerrain Terrain;
    public float Width = 40;
    public float Depth = 5;
    public float MaxHeight = 1;
    public int Segments = 8;
    public string SocketKey = "OnGround";
    public int SocketCount = 4;

    public void Generate()
    {
        var top = new List<Vector2>();
        for (int i = 0; i <= Segments; i++)
        {
            top.Add(new Vector2(-Width / 2 + Width * i / Segments, Random.Range(0, MaxHeight)));
        }
        var outline = new List<Vector2>(top)
        {
            new Vector2(Width / 2, -Depth),
            new Vector2(-Width / 2, -Depth),
        };
        Terrain.TerrainCollider.points = outline.ToArray();
        for (int i = 0; i < SocketCount; i++)
        {
            var point = top[Random.Range(1, top.Count - 1)];
            Terrain.AddSocket($"{SocketKey}.{i}", Terrain.transform.TransformPoint(point));
        }
        Terrain.Bake();
        foreach (var handler in GetComponentsInParent<IStageEventHandler>())
        {
            handler.OnTerrainGenerate();
        }
    }
}
