using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of the road's prefabs and hands them out in turn, so nothing is
/// instantiated during a run.
/// </summary>
public class ObjectsPool : MonoBehaviour
{
    [Serializable]
    public class PoolElement
    {
        public Transform obj;
        public int count;
    }

    public static ObjectsPool Instance { get; private set; }

    private readonly Dictionary<Transform, List<Transform>> copies = new Dictionary<Transform, List<Transform>>();
    private readonly Dictionary<Transform, int> nextCopies = new Dictionary<Transform, int>();
    private readonly HashSet<Transform> allCopies = new HashSet<Transform>();

    private void Awake()
    {
        Instance = this;
    }

    public void AddPoolElement(PoolElement element)
    {
        var elementCopies = new List<Transform>();

        for (int i = 0; i != element.count; i++)
        {
            var copy = ((GameObject)Instantiate(element.obj.gameObject, Vector3.zero, Quaternion.identity)).transform;
            TakeBack(copy);
            elementCopies.Add(copy);
            allCopies.Add(copy);
        }

        copies[element.obj] = elementCopies;
        nextCopies[element.obj] = 0;
    }

    /// <summary>
    /// Hands out the next copy of the prefab, the oldest one when all are out: the pool is sized to
    /// cover the visible road. Copies still standing on the one handed out are taken back first.
    /// </summary>
    public static Transform Push(Transform prefab)
    {
        List<Transform> elementCopies = Instance.copies[prefab];
        int index = Instance.nextCopies[prefab];
        Instance.nextCopies[prefab] = (index + 1) % elementCopies.Count;

        Transform copy = elementCopies[index];
        var children = new List<Transform>();

        foreach (Transform child in copy)
        {
            children.Add(child);
        }

        foreach (Transform child in children)
        {
            if (Instance.allCopies.Contains(child))
            {
                Instance.TakeBack(child);
            }
        }

        copy.gameObject.SetActive(true);
        return copy;
    }

    public void Restart()
    {
        foreach (Transform copy in allCopies)
        {
            TakeBack(copy);
        }
    }

    private void TakeBack(Transform copy)
    {
        copy.gameObject.SetActive(false);
        copy.parent = transform;
    }
}
