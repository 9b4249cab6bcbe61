using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays numbered road parts ahead of the person; each new part gets its roadside buildings and the
/// obstacles planned for its index.
/// </summary>
public class TerrainController : MonoBehaviour
{
    public static TerrainController Instance { get; private set; }

    public List<TerrainPart> parts;
    /// <summary>
    /// Road kept ahead of the person, in units.
    /// </summary>
    public float aheadDistance;
    /// <summary>
    /// While true only straight parts are laid.
    /// </summary>
    public bool straight;

    public TerrainPart LastPart { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        foreach (TerrainPart part in parts)
        {
            // Enough copies of each part to cover the road ahead, plus the part under the person
            // and the one being laid.
            ObjectsPool.Instance.AddPoolElement(new ObjectsPool.PoolElement
            {
                obj = part.transform,
                count = Mathf.CeilToInt(aheadDistance / part.length) + 2
            });
        }
    }

    public void Restart()
    {
        LastPart = null;
        straight = BuildingsController.CurrentEnvironment.straightRoad;
        AddParts();
    }

    private void Update()
    {
        AddParts();
    }

    private void AddParts()
    {
        float personZ = PersonController.Instance.transform.position.z;

        while (LastPart == null || LastPart.transform.position.z + LastPart.length < personZ + aheadDistance)
        {
            AddPart();
        }
    }

    private void AddPart()
    {
        List<TerrainPart> choices = straight ? parts.FindAll(part => part.isStraight) : parts;
        TerrainPart prefab = choices[Random.Range(0, choices.Count)];

        Transform obj = ObjectsPool.Push(prefab.transform);
        obj.parent = transform;
        obj.localRotation = Quaternion.identity;
        obj.position = new Vector3(0, 0, LastPart == null ? 0 : LastPart.transform.position.z + LastPart.length);

        var newPart = obj.GetComponent<TerrainPart>();
        newPart.IndexNumber = LastPart == null ? 0 : LastPart.IndexNumber + 1;
        // Set before the buildings, which may switch the environment and plan obstacles after it.
        LastPart = newPart;

        BuildingsController.GenerateRoadsideBuildings(obj);
        ObstaclesController.Instance.PlaceObstacles(newPart);
    }
}
