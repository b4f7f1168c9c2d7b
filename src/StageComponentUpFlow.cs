/*
 * Spawns an up flow at random intervals while the stage runs. OnStageBegin starts the countdown,
 * and OnStageSekiroStart, raised at stage clear, stops it for good. Each spawn is placed one unit
 * below the normal platform hit by a downward ray at a random x.
 */
using ALRARO;
using UnityEngine;

public class StageComponentUpFlow : MonoBehaviour, IStageEventHandler
{
    public CreateLogic UpFlowCreateLogic;
    
    public float IntervalMin = 15f;

    public float IntervalMax = 25f;
    
    public float XMin = -10f;
    public float XMax = 10;
    
    private float _timer;
    private bool _working;

    private void OnEnable()
    {
        EventChannelBus.Lib.OnStageSekiroStart.AddListener(OnStageSekiroStart);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnStageSekiroStart.RemoveListener(OnStageSekiroStart);
    }

    private void OnStageSekiroStart(EventChannelSO obj)
    {
        _working = false;
    }

    public void OnStageBegin()
    {
        this._working = true;
        // Random.Range with floats includes both ends, so with the defaults the first spawn comes
        // 15 to 25 seconds in.
        this._timer = Random.Range(this.IntervalMin, this.IntervalMax);
    }

    public void OnTerrainGenerate() { }

    public void OnSocketReady() { }

    public void OnHlbHaveControl() { }

    public void AfterCombatEvent() { }
   
    private void Update()
    {
        if (_working)
        {
            this._timer -= WbtTree.GeneralDeltaTime;
            if (this._timer <= 0)
            {
                this._timer = Random.Range(this.IntervalMin, this.IntervalMax);
                
                // The ray starts at y 10 and travels 10 units down, so it only finds platforms
                // between y 0 and y 10.
                var rayStart = new Vector2(Random.Range(XMin, XMax), 10f);
                var castDistance = 10f;
                var hit = Physics2D.Raycast(rayStart, Vector2.down, castDistance, HyLayer.LayerMask_OnlyNormalPlatform);
                var relPos = hit.point + Vector2.down;
                
                UpFlowCreateLogic.Run(null, relPos, Vector2.right, null, null);
            }
        }
    }
}
