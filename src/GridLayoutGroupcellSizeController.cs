/*
 * Every frame sets the sibling grid layout's square cell size from the child count; with the
 * defaults, 13 or more children get 21 and up to 12 get 25.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutGroupcellSizeController : MonoBehaviour
{
    public int ThresholdCount = 12;
    public float CellSizeBeforeThreshold = 25;
    public float CellSizeAfterThreshold = 21;
    
    private GridLayoutGroup _grid;
    
    private void Awake()
    {
        _grid = GetComponent<GridLayoutGroup>();
    }

    private void Update()
    {
        if(transform.childCount > ThresholdCount)
        {
            _grid.cellSize = Vector2.one * CellSizeAfterThreshold;
        }
        else
        {
            _grid.cellSize = Vector2.one * CellSizeBeforeThreshold;
        }
    }
}
