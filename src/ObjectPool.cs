using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of one prefab. Retrive hands out a free copy (or makes one), Recycle takes it
/// back: it is deactivated and kept under the pool's own root object. count is how many copies
/// the pool expects to hold; copies are made as they are needed.
/// </summary>
public class ObjectPool
{
    GameObject prefab;
    int capacity;
    /// <summary>
    /// When true, Retrive activates the copy it hands out; otherwise the caller does.
    /// </summary>
    bool activeOnRetrive;
    GameObject root;
    List<GameObject> free = new List<GameObject>();
    List<GameObject> used = new List<GameObject>();

    /// <summary>
    /// Called with each copy as it comes back, before it is deactivated.
    /// </summary>
    public Action<GameObject> OnRecycle;

    public ObjectPool(GameObject prefab, int count, bool activeOnRetrive = true)
    {
        this.prefab = prefab;
        this.capacity = count;
        this.activeOnRetrive = activeOnRetrive;
        free = new List<GameObject>(Mathf.Min(count, 64));
    }

    Transform Root
    {
        get
        {
            if (root == null)
            {
                root = new GameObject("ObjectPool_" + (prefab != null ? prefab.name : "null"));
            }
            return root.transform;
        }
    }

    public GameObject Retrive()
    {
        GameObject go = null;
        while (free.Count > 0 && go == null)
        {
            go = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        if (go == null)
        {
            go = UnityEngine.Object.Instantiate(prefab, Root, false);
            if (used.Count + free.Count >= capacity)
            {
                Debug.LogWarning(string.Format("ObjectPool {0}: more than {1} copies in use.", prefab.name, capacity));
            }
        }
        used.Add(go);
        if (activeOnRetrive) go.SetActive(true);
        return go;
    }

    public void Recycle(GameObject go)
    {
        if (go == null || free.Contains(go)) return;
        used.Remove(go);
        if (OnRecycle != null) OnRecycle(go);
        go.SetActive(false);
        go.transform.SetParent(Root, false);
        free.Add(go);
    }

    /// <summary>
    /// Takes back every copy handed out.
    /// </summary>
    public void Recycle()
    {
        GameObject[] all = used.ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            Recycle(all[i]);
        }
        used.Clear();
    }

    /// <summary>
    /// Destroys every copy the pool made, in use or free, and its root.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < used.Count; i++)
        {
            if (used[i] != null) UnityEngine.Object.Destroy(used[i]);
        }
        for (int i = 0; i < free.Count; i++)
        {
            if (free[i] != null) UnityEngine.Object.Destroy(free[i]);
        }
        used.Clear();
        free.Clear();
        if (root != null) UnityEngine.Object.Destroy(root);
        root = null;
    }
}
