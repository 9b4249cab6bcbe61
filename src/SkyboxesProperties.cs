using UnityEngine;

/// <summary>
/// Holds the skyboxes of the two game modes for GameController to read in Start.
/// </summary>
public class SkyboxesProperties : MonoBehaviour
{
    public static SkyboxesProperties Instance { get; private set; }

    public Material normalSkybox;
    public Material survivalSkybox;

    private void Awake()
    {
        Instance = this;
    }
}
