using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plans hindrances and items by road part index and places them when their part is laid.
/// Reaching a hindrance ends the run; reaching an item refills the drink and, outside Survival,
/// adds a bottle.
/// </summary>
public class ObstaclesController : MonoBehaviour
{
    /// <summary>
    /// Parts that the tutorial's plan covers.
    /// </summary>
    public const int TutorialLength = 330;

    public static ObstaclesController Instance { get; private set; }

    /// <summary>
    /// Parts left free at the start of each plan.
    /// </summary>
    public int startAtPart;
    /// <summary>
    /// Parts between two planned obstacles: at least minGap, fewer than maxGap.
    /// </summary>
    public int minGap;
    public int maxGap;
    public int tutorialGap;
    /// <summary>
    /// Chance, from 0 to 1, that a planned obstacle is a hindrance and not an item.
    /// </summary>
    public float hindranceChance;
    /// <summary>
    /// Copies pooled of each obstacle prefab.
    /// </summary>
    public int poolCount;

    private Dictionary<int, Obstacle> plannedObstacles;
    /// <summary>
    /// Placed copies, true for a hindrance.
    /// </summary>
    private Dictionary<Transform, bool> placedObstacles;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        var prefabs = new List<Obstacle>(HidrancesProperties.Instance.obstacles);
        prefabs.AddRange(ItemsProperties.Instance.obstacles);

        foreach (Obstacle obstacle in prefabs)
        {
            ObjectsPool.Instance.AddPoolElement(new ObjectsPool.PoolElement { obj = obstacle.transform, count = poolCount });
        }
    }

    public void Restart()
    {
        plannedObstacles = new Dictionary<int, Obstacle>();
        placedObstacles = new Dictionary<Transform, bool>();
    }

    /// <summary>
    /// Plans items every tutorialGap parts over the tutorial's parts, once: the "Tutorial"
    /// preference is cleared and the sections after it plan regular obstacles.
    /// </summary>
    public List<int> PlanTutorialObstacles()
    {
        PlayerPrefs.SetInt("Tutorial", 0);
        GameController.IsTutorial = false;

        var parts = new List<int>();

        for (int i = startAtPart; i < startAtPart + TutorialLength; i += tutorialGap)
        {
            Plan(i, ItemsProperties.Instance.obstacles);
            parts.Add(i);
        }

        return parts;
    }

    /// <summary>
    /// Plans obstacles over count parts from startIndex and returns the part indices they occupy.
    /// </summary>
    public List<int> PlanObstacles(int count, int startIndex, BuildingsController.Environment.EnvironmentType type)
    {
        var parts = new List<int>();

        for (int i = startIndex; i < startIndex + count; i += Random.Range(minGap, maxGap))
        {
            Plan(i, Random.value < hindranceChance ? HidrancesProperties.Instance.obstacles : ItemsProperties.Instance.obstacles);
            parts.Add(i);
        }

        Debug.Log(string.Format("{0} obstacles planned for {1} from part {2}", parts.Count, type, startIndex));
        return parts;
    }

    private void Plan(int index, List<Obstacle> choices)
    {
        plannedObstacles[index] = choices[Random.Range(0, choices.Count)];
    }

    public void PlaceObstacles(TerrainPart part)
    {
        Obstacle obstacle;

        if (!plannedObstacles.TryGetValue(part.IndexNumber, out obstacle))
        {
            return;
        }

        plannedObstacles.Remove(part.IndexNumber);

        Transform obj = ObjectsPool.Push(obstacle.transform);
        obj.parent = part.transform;
        obj.localPosition = Vector3.zero;
        placedObstacles[obj] = HidrancesProperties.Instance.obstacles.Contains(obstacle);
    }

    private void Update()
    {
        if (PersonController.Instance.IsStopped)
        {
            return;
        }

        float personZ = PersonController.Instance.transform.position.z;
        var reached = new List<Transform>();

        foreach (Transform obj in placedObstacles.Keys)
        {
            if (!obj.gameObject.activeInHierarchy || obj.position.z <= personZ)
            {
                reached.Add(obj);
            }
        }

        foreach (Transform obj in reached)
        {
            bool isHindrance = placedObstacles[obj];
            placedObstacles.Remove(obj);

            // A copy the pool took back is no longer on the road.
            if (!obj.gameObject.activeInHierarchy)
            {
                continue;
            }

            if (isHindrance)
            {
                PersonController.Instance.Stop();
                GameController.Instance.GameOver();
                return;
            }

            obj.gameObject.SetActive(false);
            PersonController.Instance.Drink = 1;

            if (!GameController.IsSurvival)
            {
                StatsController.Instance.BottlesCount++;
            }
        }
    }
}
