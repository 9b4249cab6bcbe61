/*
 * Exposes the scene's obstacle list through a static Instance that each Awake overwrites.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsProperties : MonoBehaviour
{
    public static ItemsProperties Instance { get; private set; }
    public List<Obstacle> obstacles;

    private void Awake()
    {
        Instance = this;
    }

    private void Start() 
    {
	    
    }

    private void Update () 
    {
	    
    }
}
