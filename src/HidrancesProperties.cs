using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the obstacle prefab list for other components to read.
/// </summary>
public class HidrancesProperties : MonoBehaviour
{
    public static HidrancesProperties Instance { get; private set; }

    public List<Obstacle> obstacles;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
    }
}
