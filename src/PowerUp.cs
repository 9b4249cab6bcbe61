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

    /// <summary>
    /// Stores the duration that this level buys under the type's key.
    /// </summary>
    public static void SetPowerUpDurationTimeForPowerUpType(PowerUpType type, int level)
    {
        PlayerPrefs.SetFloat(type + DurationPlayerPrefsPostfix, BaseDuration + level * DurationPerLevel);
    }

    public static void UnattachPowerUps(GameObject target)
    {
        foreach (PowerUp powerUp in target.GetComponents<PowerUp>())
        {
            Destroy(powerUp);
        }
    }
}
