using UnityEngine;

/// <summary>
/// Prefab component of one piece of road; TerrainController numbers the copies it lays.
/// </summary>
public class TerrainPart : MonoBehaviour
{
    public float length;
    public bool isStraight;

    public int IndexNumber { get; set; }
}
