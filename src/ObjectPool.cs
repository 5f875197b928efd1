using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools copies of the named prefabs; OnResetStage puts every one back.
/// </summary>
public class ObjectPool : Singleton<ObjectPool> {
    [Header("[Prefab]")]
    public GameObject[] _prefabs;

    private readonly List<GameObject> _pool = new List<GameObject>();

    private void OnEnable() {
        EventManager.OnResetStage += PushAll;
    }

    private void OnDisable() {
        EventManager.OnResetStage -= PushAll;
    }

    /// <summary>
    /// Hands out an inactive object, instantiating one when all are in use; the caller activates it.
    /// </summary>
    public GameObject PopFromPool(string name) {
        GameObject obj = _pool.Find(o => o.name == name && !o.activeSelf);
        if (obj == null) {
            obj = Instantiate(Array.Find(_prefabs, p => p.name == name));
            _pool.Add(obj);
        }
        return obj;
    }

    private void PushAll() {
        foreach (GameObject obj in _pool)
            obj.SetActive(false);
    }
}
