/*
 * Turns this object each frame to face the game's active camera.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour 
{
	private void Start() 
	{
		
	}

	private void Update ()
	{
		transform.LookAt(GameController.ActiveCamera.transform);
	}
}
