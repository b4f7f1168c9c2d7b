/*
 * Generates the terrain, waits one frame, then lets the mountain platform placer place platforms.
 */
using System.Collections;
using UnityEngine;

public class StageRandomizerMountain : MonoBehaviour, IStageRandomizer
{
    public IEnumerator Randomize()
    {
        StageComponentCombat combat = GetComponent<StageComponentCombat>();

        TerrainGenerator terrainGenerator = GetComponentInChildren<TerrainGenerator>();
        terrainGenerator.Generate();
        
        yield return null;
        
        PlatformPlacerMountain platformPlacer = GetComponentInChildren<PlatformPlacerMountain>();
        platformPlacer.Placement();
    }
}
