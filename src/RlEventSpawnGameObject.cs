/*
 * While enabled, raises Next for spawned objects that match Filter, exposing the spawned object.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventSpawnGameObject : MonoBehaviour
{
    public SpawnType Filter;
    public UnityEvent Next;
    public GameObject SpawnedObject { get; private set; }

    private void OnEnable()
    {
        EventChannelBus.Lib.OnGameObjectSpawn.AddListener(HandleSpawn);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnGameObjectSpawn.RemoveListener(HandleSpawn);
    }

    private void HandleSpawn(EventChannelSO eventData)
    {
        var obj = eventData.GetFirstParaValue<GameObject>();
        // A HuangBi filter only matches objects with HuangBiItem, and a HuangHat filter only those
        // with HuangHat; other spawns are ignored.
        if (Filter == SpawnType.HuangBi && obj.TryGetComponent<HuangBiItem>(out var _))
        {
            SpawnedObject = obj;
            Next.Invoke();
        }
        else if (Filter == SpawnType.HuangHat && obj.TryGetComponent<HuangHat>(out var _))
        {
            SpawnedObject = obj;
            Next.Invoke();
        }
    }

    public enum SpawnType
    {
        HuangBi = 0,
        HuangHat = 1,
    }
}
