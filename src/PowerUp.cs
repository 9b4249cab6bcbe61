using UnityEngine;

/// <summary>
/// A power-up attached to the person; the store's upgrades lengthen the duration of each type.
/// </summary>
public class PowerUp : MonoBehaviour
{
    public enum PowerUpType
    {
        GoldenStaff,
        WormHole,
        WineBooster,
        TigerClaw,
        None
    }

    /// <summary>
    /// Seconds a power-up lasts before any upgrade, and the seconds each upgrade level adds.
    /// </summary>
    private const float BaseDuration = 5f;
    private const float DurationPerLevel = 2f;
    private const string DurationPlayerPrefsPostfix = "Duration";

    public PowerUpType type;

    public float Duration
    {
        get { return PlayerPrefs.GetFloat(type + DurationPlayerPrefsPostfix, BaseDuration); }
    }

    /// <summary>
    /// Keeps the longer of the stored duration and the one this level buys.
    /// </summary>
    public static void SetPowerUpDurationTimeForPowerUpType(PowerUpType type, int level)
    {
        float duration = BaseDuration + level * DurationPerLevel;

        if (duration > PlayerPrefs.GetFloat(type + DurationPlayerPrefsPostfix, BaseDuration))
        {
            PlayerPrefs.SetFloat(type + DurationPlayerPrefsPostfix, duration);
        }
    }

    public static void UnattachPowerUps(GameObject target)
    {
        foreach (PowerUp powerUp in target.GetComponents<PowerUp>())
        {
            Destroy(powerUp);
        }
    }
}
