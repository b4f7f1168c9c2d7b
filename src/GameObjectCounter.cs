/*
 * Holds a set of GameObjects, ignoring duplicates. GetAliveCount first prunes destroyed ones,
 * which Unity's bool check treats as false.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectCounter : MonoBehaviour
{
    private readonly HashSet<GameObject> _gameObjects = new HashSet<GameObject>();

    public void AddGameObjects(GameObject[] gameObjects)
    {
        _gameObjects.UnionWith(gameObjects);
    }

    public void Clear()
    {
        _gameObjects.Clear();
    }

    public int GetAliveCount()
    {
        _gameObjects.RemoveWhere((go) => !go);
        return _gameObjects.Count;
    }
}
