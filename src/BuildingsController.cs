/*
 * Places roadside buildings on both sides of the road and cycles the scene through environments.
 * Each terrain part calls GenerateRoadsideBuildings, and the fractional counter nextGenerationPart
 * decides which calls place a pair of buildings and where along the part the pair sits. When
 * partsGenerated reaches nextEnvironment, SwitchEnvironment calls SetEnvironment. SetEnvironment
 * rebuilds the building list, asks ObstaclesController to plan obstacles and records their parts
 * in occupiedParts, so that buildings avoid them. Restart must run before any generation, because
 * it creates occupiedParts and selects the first Town environment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildingsController : MonoBehaviour
{
    /// Public
    public List<Environment> environments;
    /// <summary>
    /// These static accessors read Instance.currentEnvironment, so they work only after Awake has
    /// set Instance and Restart has chosen an environment.
    /// </summary>
    public static bool IsTown { get { return Instance.currentEnvironment.Type == Environment.EnvironmentType.Town; } }
    public static bool IsMountains { get { return Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains; } }
    public static BuildingsController Instance { get; private set; }
    public static Environment CurrentEnvironment { get { return Instance.currentEnvironment; } }
    public static int LastBuildingIndex { get; private set; }
    /// <summary>
    /// The floor of the fractional counter, which is the call count at which the next pair is
    /// placed; for example, 7.6 gives 7.
    /// </summary>
    public static int NextBuildingIndex { get { return Mathf.FloorToInt(Instance.nextGenerationPart); } }
    public static float LastBuildingsLenght { get; private set; }

    /// Private
    private List<Building> buildings;
    private Environment currentEnvironment;
    /// <summary>
    /// Terrain part indexes planned for obstacles, which IsOccupied checks; each plan is appended,
    /// so the same part can appear more than once.
    /// </summary>
    private List<int> occupiedParts;
    /// <summary>
    /// Counts every GenerateRoadsideBuildings call since Restart and is compared with the floor of
    /// nextGenerationPart.
    /// </summary>
    private int generatingCalls;
    /// <summary>
    /// Number of generation events in which a pair was placed or tried, compared with
    /// nextEnvironment.
    /// </summary>
    private int partsGenerated;
    /// <summary>
    /// Fractional call position of the next pair: the integer part gates generation, and the
    /// fraction shifts the pair along the part.
    /// </summary>
    private float nextGenerationPart;
    /// <summary>
    /// The value of partsGenerated at which the environment switches; it grows by each new
    /// environment's building count.
    /// </summary>
    private int nextEnvironment;
    /// <summary>
    /// Index of the last building chosen on each side, reset to -1 by SetEnvironment; Town and
    /// RiseField avoid repeating it, while Mountains steps it forward.
    /// </summary>
    private int lastRightBuilding;
    private int lastLeftBuilding;

    /// <summary>
    /// Indexes into buildings for each Mountains step, filled by GenerateMountainsSequence.
    /// </summary>
    private List<int> mountainsSequence;

    /// Awake
    private void Awake()
    {
        Instance = this;
    }

    /// Start
    private void Start()
    {
        // Environments are taken from the EnvironmentProperties singleton and replace any list set
        // in the inspector; that singleton's Awake has already run by the time Start runs.
        environments = EnvironmentProperties.Instance.environments;

        foreach (Environment environment in environments)
        {
            foreach (Building building in environment.buildings)
            {
                // Pool size per building prefab is enough for about 200 parts at this period,
                // doubled when the building can appear on both sides. For period 4 and a two-sided
                // building, 200 / 4 = 50, times 2 = 100 instances; period 3 gives ceil(66.7) = 67.
                int count = Mathf.CeilToInt(200 / environment.period) * (building.noLeft ? 1 : 2);
                ObjectsPool.Instance.AddPoolElement(new ObjectsPool.PoolElement
                {
                    obj = building.transform,
                    count = count
                });
            }
        }
    }

    /// RemoveOccupiedParts
    public static void RemoveOccupiedParts(int startAt, int count)
    {
        // Removes parts startAt through startAt + count - 1; List.Remove drops only the first
        // match, so a part that was added twice stays listed once.
        for (int i = 0; i != count; i++)
        {
            Instance.occupiedParts.Remove(i + startAt);
        }
    }

    /// Restart
    public void Restart()
    {
        LastBuildingIndex = 0;
        // The list must exist before SetEnvironment runs, because SetEnvironment appends planned
        // obstacle parts to it.
        occupiedParts = new List<int>();
        // Passing first = true plans obstacles from part 0 instead of from the terrain's last
        // part.
        SetEnvironment(Environment.EnvironmentType.Town, true);
        generatingCalls = 0;
        nextGenerationPart = 0;
        partsGenerated = 0;
        // For Town, the count returned by SetEnvironment equals this same lenght, so the first
        // switch comes after lenght generation events.
        nextEnvironment = currentEnvironment.lenght;
    }

    /// GetEnvironment
    private Environment GetEnvironment(Environment.EnvironmentType type)
    {
        // Returns null when no environment of this type is configured, and SetEnvironment then
        // fails when it reads the buildings list.
        return environments.FirstOrDefault(environment => environment.Type == type);
    }

    /// IsOccupied
    private bool IsOccupied(Building building, int partForPlacement)
    {
        // Half-width, in parts, checked on each side of the placement part: the building length
        // divided by 4 and floored. A length of 10 gives 2, so parts p-2 through p+2 are checked;
        // any length under 4 checks only p.
        int start = Mathf.FloorToInt(building.length / 4f);

        for (int i = -start; i != start + 1; i++)
        {
            if (occupiedParts.Exists(part => part == partForPlacement + i))
            {
                return true;
            }
        }
        
        return false;
    }

    /// SetEnvironment
    private int SetEnvironment(Environment.EnvironmentType type, bool first = false)
    {
        Environment newEnvironment = GetEnvironment(type);

        // Add buildings 
        buildings = new List<Building>();

        // Only buildings of the Town, Mountain and Risefield types are kept, and GenerateBuilding
        // chooses its indexes against this filtered list.
        foreach (Building building in newEnvironment.buildings)
        {
            if (building.buildingType == Building.BuildingType.Town
                || building.buildingType == Building.BuildingType.Mountain
				|| building.buildingType == Building.BuildingType.Risefield)
            {
                buildings.Add(building);
            }
        }

        // Assigned before the skybox code and before GenerateMountainsSequence, because both read
        // currentEnvironment.
        currentEnvironment = newEnvironment;

		// Town and RiseField share the RedeoDriveBackground skybox and both start the light-on
		// chain after one second; Mountains instead picks its skybox per building in
		// GenerateBuilding.
		if (type == Environment.EnvironmentType.RiseField)
		{
			Debug.Log("Environman is : **************** : RiseField");

			// Skybox select
			RenderSettings.skybox = currentEnvironment.RedeoDriveBackground;
			
			// Light Animation
			Invoke("Light_1_On", 1.0f);
		}
		else
		if (type == Environment.EnvironmentType.Town)
		{
			Debug.Log("Environman is : **************** : Redeo Drive");

			// Skybox select
			RenderSettings.skybox = currentEnvironment.RedeoDriveBackground;
			
			// Light Animation
			Invoke("Light_1_On", 1.0f);
		}

        
        // Reset so that the Mountains step (last + 1) starts each side at sequence entry 0, and so
        // the random picks have no previous building to avoid.
        lastRightBuilding = -1;
        lastLeftBuilding = -1;

        // Number of generation events this environment lasts; Mountains replaces it with the
        // generated sequence length, which can be larger than lenght.
        int buildingCount = currentEnvironment.lenght;
        
        if (type == Environment.EnvironmentType.Mountains)
        {
            buildingCount = GenerateMountainsSequence();
        }

        // Add obstacles
        int startObstaclesAt = Mathf.CeilToInt(buildingCount * CurrentEnvironment.period) - ObstaclesController.Instance.startAtPart;
        // startObstaclesAt is the number of parts the environment covers, buildingCount * period
        // rounded up, minus the obstacle lead-in; for example, 50 buildings at period 2 with
        // startAtPart 10 give 90. Planning begins startAtPart parts after the terrain's last part,
        // or after part 0 for the first environment.
        int indexNumberShifted = (first ? 0 : TerrainController.Instance.LastPart.IndexNumber) + ObstaclesController.Instance.startAtPart;

        if (GameController.IsTutorial && !GameController.IsSurvival)
        {
            occupiedParts.AddRange(ObstaclesController.Instance.PlanTutorialObstacles());
            // The tutorial plan comes first, so regular obstacles are shifted its length later and
            // cover that many fewer parts.
            occupiedParts.AddRange(ObstaclesController.Instance.PlanObstacles(startObstaclesAt - ObstaclesController.TutorialLength, indexNumberShifted + ObstaclesController.TutorialLength, type));
        }
        else
        {
            occupiedParts.AddRange(ObstaclesController.Instance.PlanObstacles(startObstaclesAt, indexNumberShifted, type));
        }

        // The caller adds this count to nextEnvironment.
        return buildingCount;
    }

    /// SwitchEnvironment
    private int SwitchEnvironment()
    {
        // Town is followed by RiseField or Mountains at random, and any other environment is
        // followed by Town, so Town alternates with the other two.
        int count = currentEnvironment.Type == Environment.EnvironmentType.Town ? SetEnvironment(Tools.RandomBool ? Environment.EnvironmentType.RiseField : Environment.EnvironmentType.Mountains) : SetEnvironment(Environment.EnvironmentType.Town);

        // The terrain takes the new environment's straightRoad flag.
        TerrainController.Instance.straight = currentEnvironment.straightRoad;

        return count;
    }
	
	
	
	/// <summary>
	/// First step of a timed chain: each step enables one light of whichever environment is current
	/// when it fires, then schedules the next step 0.5 s later, in the order 1, 2, 3, Right.
	/// CancelInvoke() clears every pending Invoke on this component, including a step of an Off
	/// chain scheduled in the meantime.
	/// </summary>
	private  void Light_1_On()
	{
		Debug.Log ("light 1 on ************");

		CancelInvoke ();

		currentEnvironment.Light_1.enabled = true;

		Invoke ("Light_2_On", 0.5f);
	}

	private  void Light_2_On()
	{
		Debug.Log ("light 2 on ************");

		CancelInvoke ();

		currentEnvironment.Light_2.enabled = true;

		Invoke ("Light_3_On", 0.5f);
	}

	private  void Light_3_On()
	{
		Debug.Log ("light 3 on ************");

		CancelInvoke ();

		currentEnvironment.Light_3.enabled = true;

		Invoke ("Light_Right_On", 0.5f);
	}

	private  void Light_Right_On()
	{
		Debug.Log ("light Right on ************");

		CancelInvoke ();

		currentEnvironment.Light_Right.enabled = true;
	}

	/// <summary>
	/// Mirrors the on chain and disables the same four lights at 0.5 s intervals; GenerateBuilding
	/// schedules it for the early Mountains steps.
	/// </summary>
	private  void Light_1_Off()
	{
		Debug.Log ("light 1 off ************");
		
		CancelInvoke ();
		
		currentEnvironment.Light_1.enabled = false;
		
		Invoke ("Light_2_Off", 0.5f);
	}
	
	private  void Light_2_Off()
	{
		Debug.Log ("light 2 off ************");
		
		CancelInvoke ();
		
		currentEnvironment.Light_2.enabled = false;
		
		Invoke ("Light_3_Off", 0.5f);
	}
	
	private  void Light_3_Off()
	{
		Debug.Log ("light 3 off ************");
		
		CancelInvoke ();
		
		currentEnvironment.Light_3.enabled = false;
		
		Invoke ("Light_Right_Off", 0.5f);
	}
	
	private  void Light_Right_Off()
	{
		Debug.Log ("light Right off ************");
		
		CancelInvoke ();
		
		currentEnvironment.Light_Right.enabled = false;
	}







    /// Update
    private void Update()
    {
    }

    /// AddPlaceForNextGeneration
    public static void AddPlaceForNextGeneration(float amount)
    {
        // Pushes the next building pair further along by the given number of calls.
        Instance.nextGenerationPart += amount;
    }

    /// GenerateRoadsideBuildings
    public static void GenerateRoadsideBuildings(Transform parent)
    {
        // Each call stands for one terrain part, and calls before the integer part of
        // nextGenerationPart place nothing. With nextGenerationPart at 2.5, call 1 returns early
        // and call 2 generates.
        Instance.generatingCalls++;

        if (Instance.generatingCalls < Mathf.FloorToInt(Instance.nextGenerationPart))
        {
            return;
        }

        // In that example the fraction is 0.5, so GenerateBuilding's z offset is (0.5 * 2 - 1) * 4
        // = 0 and the pair sits mid-part.
        var nextGenerationFraction = Instance.nextGenerationPart - Mathf.FloorToInt(Instance.nextGenerationPart);

        GenerateBuilding(parent, true, nextGenerationFraction);
        GenerateBuilding(parent, false, nextGenerationFraction);

        Instance.partsGenerated++;

        // Captured before a possible switch, so the gap to the next pair is the average of the old
        // and new periods.
        float prevPeriod = Instance.currentEnvironment.period;

        if (Instance.partsGenerated >= Instance.nextEnvironment)
        {
            Instance.nextEnvironment += Instance.SwitchEnvironment();
        }

        // For example, periods of 3 and 2 advance the counter by 2.5.
        Instance.nextGenerationPart += (Instance.currentEnvironment.period + prevPeriod) / 2f;
        // Recorded even when both placements were rejected.
        LastBuildingIndex = parent.GetComponent<TerrainPart>().IndexNumber;
    }

    /// <summary>
    /// Builds a repeating pattern of building indexes from the full Mountains building count, not
    /// the filtered list. Each round adds a 0, then 5 to 14 ones, a 2, an even run of alternating 3
    /// and 4, a 5, an even run of alternating 6 and 7, an 8, and 1 to 4 ones. When there are too
    /// few buildings for a step, that step and the rest of the round are dropped. Rounds repeat
    /// until the count reaches lenght, so the result can overshoot it.
    /// </summary>
    private int GenerateMountainsSequence()
    {
        mountainsSequence = new List<int> { 0 };

        int mountainsLength = EnvironmentProperties.Instance.environments.First(environment => environment.Type == Environment.EnvironmentType.Mountains).buildings.Count;
        int sequenceCount = 1;

        while (sequenceCount < currentEnvironment.lenght)
        {
            mountainsSequence.Add(0);
            sequenceCount++;

            if (mountainsLength < 2)
            {
                continue;
            }

            // Random.Range with integers excludes its maximum, so this gives 5 to 14.
            int straights = Random.Range(5, 15);

            for (int i = 0; i != straights; i++)
            {
                mountainsSequence.Add(1);
                sequenceCount++;
            }

            if (mountainsLength <= 2)
            {
                continue;
            }

            mountainsSequence.Add(2);
            sequenceCount++;


            if (mountainsLength <= 3)
            {
                continue;
            }

            straights = Random.Range(5, 15);

            // An odd draw is rounded up to even, giving 6 to 14 entries; with only 4 or 5
            // buildings, every entry is 3.
            for (int i = 0; i != (straights % 2 == 0 ? straights : straights + 1); i++)
            {
                mountainsSequence.Add(i % 2 == 0 || mountainsLength <= 4 ? 3 : 4);
                sequenceCount++;
            }

            if (mountainsLength <= 5)
            {
                continue;
            }

            mountainsSequence.Add(5);
            sequenceCount++;

            if (mountainsLength <= 6)
            {
                continue;
            }

            straights = Random.Range(5, 15);

            for (int i = 0; i != (straights % 2 == 0 ? straights : straights + 1); i++)
            {
                mountainsSequence.Add(i % 2 == 0 || mountainsLength <= 7 ? 6 : 7);
                sequenceCount++;
            }

            if (mountainsLength <= 8)
            {
                continue;
            }

            mountainsSequence.Add(8);
            sequenceCount++;

            // Adds 1 to 4 more ones.
            straights = Random.Range(1, 5);

            for (int i = 0; i != straights; i++)
            {
                mountainsSequence.Add(1);
                sequenceCount++;
            }
        }

        return sequenceCount;
    }

    /// GenerateBuilding
    private static Building GenerateBuilding(Transform parent, bool right, float delta)
    {
        int index = 0;

        if (Instance.currentEnvironment.Type == Environment.EnvironmentType.Town
			|| Instance.currentEnvironment.Type == Environment.EnvironmentType.RiseField)
        {
            int current;

            do
            {
                // Rerolls until the pick differs from the last pick on the same side; with a
                // single building, that building is accepted.
                index = Random.Range(0, Instance.buildings.Count);
                current = right ? Instance.lastRightBuilding : Instance.lastLeftBuilding;
            }
            while (index == current && Instance.buildings.Count > 1);
        }
        else if (Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains)
        {
            // Each side walks the sequence one step per call starting from -1, so call n on a side
            // uses mountainsSequence[n].
            index = right ? Instance.lastRightBuilding : Instance.lastLeftBuilding;
            index++;
        }

        // Stored before the placement checks, so a rejected spot still advances the sequence or
        // counts as the last pick.
        if (right)
        {
            Instance.lastRightBuilding = index;
        }
        else
        {
            Instance.lastLeftBuilding = index;
        }

        int localIndex = Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains ? Instance.mountainsSequence[index] : index;
        
        if (Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains)
        {
            Debug.Log(string.Format("Building number: {0}, Instance.mountainsSequence count: {1}, current index: {2}", index, Instance.mountainsSequence.Count, localIndex));
            Debug.Log(string.Format("Instance.buildings Count: {0}", Instance.buildings.Count));

			// The first twelve Mountains steps on a side use the RedCarpet skybox and schedule the
			// Off chain; later steps use WalkOfFame and the On chain. This code runs for each
			// side, so twice per part.
			if (index <= 11) 
			{
				Debug.Log("Environman is : **************** : Red Carpet");
				
				// Skybox select
				RenderSettings.skybox = Instance.currentEnvironment.RedCarpetBackground;
				
				// Light Animation
				Instance.Invoke("Light_1_Off", 1.0f);
			}
		
			else

			{
				Debug.Log("Environman is : **************** : Walk of Fame");
				
				// Skybox select
				RenderSettings.skybox = Instance.currentEnvironment.WalkOfFameBackground;
				
				// Light Animation
				Instance.Invoke("Light_1_On", 1.0f);
			}
        }

        Building building = Instance.buildings[localIndex];

        // A building whose range around this part contains a planned obstacle is skipped, and null
        // means nothing was placed.
        if (Instance.IsOccupied(building, parent.GetComponent<TerrainPart>().IndexNumber))
        {
            return null;
        }

        if (!right && building.noLeft)
        {
            return null;
        }

        // For x, the building's own distance is used if it is at least 0.1, otherwise the
        // environment's xDistance, negated for the left side. For z, a delta from 0 to 1 maps to
        // -4 to 4.
        var shift = new Vector3((right ? 1 : -1) * (building.distance >= 0.1f ? building.distance : Instance.currentEnvironment.xDistance), 0,
            (delta * 2 - 1) * 4);

        // Left-side buildings marked rotateLeft are turned 180 degrees about y.
        return GenerateBuilding(parent, building, shift, (right || !building.rotateLeft ? Vector3.zero : new Vector3(0, 180, 0)));
    }

    /// GenerateBuilding
    private static Building GenerateBuilding(Transform parent, Building building, Vector3 localPos, Vector3 rotate)
    {
        // Takes an instance from the pool; rotation is reset before Rotate so a reused object does
        // not keep its earlier turn.
        var obj = ObjectsPool.Push(building.transform);
        obj.parent = parent;
        obj.localRotation = Quaternion.identity;
        obj.localPosition = localPos;
        obj.Rotate(rotate);

        return obj.GetComponent<Building>();
    }

    /// GetBuildingSize
    private static Vector3 GetBuildingSize(Building building)
    {
        return Tools.GetScaledMeshSize(building.gameObject); // Scaled size
    }

    /// Class
    [System.Serializable]
    public class Environment
    {
        /// <summary>
        /// Environment data set in the inspector: lenght is the number of generation events it
        /// lasts, period is the spacing in calls between pairs, and xDistance is the default side
        /// offset.
        /// </summary>
        public enum EnvironmentType
        {
            Town,
			RiseField,
            Mountains
        }

        public EnvironmentType Type;
        public List<Building> buildings;
        public int lenght;
        public float period;
        public float xDistance;
		
        public Material RedCarpetBackground;
        public Material RedeoDriveBackground;
        public Material WalkOfFameBackground;
		
		/// <summary>
		/// These lights are switched by the timed on and off chains.
		/// </summary>
		public Light Light_1;
		public Light Light_2;
		public Light Light_3;
		public Light Light_Right;
		
        public bool straightRoad;
    }
}
