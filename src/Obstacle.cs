using UnityEngine;

/// <summary>
/// Prefab component of a hindrance or an item that ObstaclesController places on the road.
/// </summary>
public class Obstacle : MonoBehaviour
{
}
