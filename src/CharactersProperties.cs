/*
 * Holds the character animation prefabs in a singleton set in Awake, from which GameController
 * copies them during its Start, along with two hidden fall-shift defaults.
 */
using UnityEngine;

public class CharactersProperties : MonoBehaviour
{
    public static CharactersProperties Instance { get; private set; }

    public GameObject TheFatDragonAnimation;
    public GameObject HoverBoardAnimation;
    public GameObject StolenCapeAnimation;
    public GameObject UFOFromPlutoAnimation;
    public GameObject RoosterAnimation;

    [HideInInspector]
    public float MinFallShifted = 3f;
    [HideInInspector]
    public float MaxFallShifted = 6f;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
    }
}
