using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the environment list that BuildingsController reads in Start.
/// </summary>
public class EnvironmentProperties : MonoBehaviour
{
    public static EnvironmentProperties Instance { get; private set; }

    public List<BuildingsController.Environment> environments;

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
