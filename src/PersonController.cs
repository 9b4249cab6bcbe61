using UnityEngine;

/// <summary>
/// Runs the person forward while the game is not paused, growing the score with the distance; when
/// AlcoConsumptionZero is false its drink drains, and an empty drink ends the run.
/// </summary>
public class PersonController : MonoBehaviour
{
    public enum ViewType
    {
        FirstPerson,
        ThirdPerson
    }

    /// <summary>
    /// The values are the ones the store writes under "PlayerVehicle".
    /// </summary>
    public enum PlayerVehicle
    {
        TheFatDragon = 0,
        HoverBoard = 1,
        StolenCape = 2,
        UFOFromPluto = 3,
        None
    }

    public static PersonController Instance { get; private set; }
    public static ViewType PersonView { get; set; }

    public static PlayerVehicle Vehicle
    {
        get { return (PlayerVehicle)PlayerPrefs.GetInt(StoreMenuController.PlayerVehicleKey, (int)PlayerVehicle.TheFatDragon); }
    }

    public Camera personCamera;
    public Camera followingCamera;
    public Transform Character;
    public Transform Person;
    /// <summary>
    /// Units per second.
    /// </summary>
    public float speed;
    /// <summary>
    /// Share of a full drink drunk per second while AlcoConsumptionZero is false.
    /// </summary>
    public float drinkConsumption;

    public bool IsFlyMode { get; set; }
    public bool AlcoConsumptionZero { get; set; }
    public bool IsStopped { get; private set; }
    /// <summary>
    /// 1 is a full drink, 0 an empty one.
    /// </summary>
    public float Drink { get; set; }

    private Vector3 startPosition;

    private void Awake()
    {
        Instance = this;
        startPosition = transform.position;
    }

    public void Restart()
    {
        transform.position = startPosition;
        IsStopped = false;
        Drink = 1;

        personCamera.enabled = PersonView == ViewType.FirstPerson;
        followingCamera.enabled = PersonView == ViewType.ThirdPerson;
    }

    /// <summary>
    /// The person stands still until the next Restart.
    /// </summary>
    public void Stop()
    {
        IsStopped = true;
    }

    private void Update()
    {
        if (GameController.IsPaused || IsStopped)
        {
            return;
        }

        float distance = speed * Time.deltaTime;
        transform.position += Vector3.forward * distance;
        StatsController.Instance.Score += distance * StatsController.Instance.Multiplier;

        if (!AlcoConsumptionZero)
        {
            Drink -= drinkConsumption * Time.deltaTime;

            if (Drink <= 0)
            {
                Stop();
                GameController.Instance.GameOver();
            }
        }
    }
}
