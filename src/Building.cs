using UnityEngine;

/// <summary>
/// Prefab component of a roadside building; BuildingsController reads how to place it.
/// </summary>
public class Building : MonoBehaviour
{
    public enum BuildingType
    {
        Town,
        Mountain,
        Risefield
    }

    public BuildingType buildingType;
    /// <summary>
    /// Length along the road, in parts; parts within length/4 of a planned obstacle stay free of it.
    /// </summary>
    public float length;
    public bool noLeft;
    /// <summary>
    /// Distance from the road's middle; below 0.1 the environment's xDistance is used.
    /// </summary>
    public float distance;
    public bool rotateLeft;
}
