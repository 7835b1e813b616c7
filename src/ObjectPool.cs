using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out returned objects again, and instantiates the prefab only when none is left.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    [SerializeField] private GameObject _prefab;

    private Queue<GameObject> _pool = new Queue<GameObject>();

    public GameObject GetObject(Transform point)
    {
        GameObject item = _pool.Count > 0 ? _pool.Dequeue() : Instantiate(_prefab);
        item.transform.position = point.position;
        item.SetActive(true);
        return item;
    }

    public void ReturnObject(GameObject item)
    {
        item.SetActive(false);
        _pool.Enqueue(item);
    }
}
