/*
 * Scrolls the grass texture in step with this object's horizontal travel since start, and resets
 * the grass to its initial world rotation every frame.
 */
using UnityEngine;

public class GrassTerrainController : MonoBehaviour
{
	public Transform grass;
	public float offsetCoefficient;

	private Vector3 startingPosition;
	private Quaternion grassStartingRotation;

	private void Start() 
	{
		startingPosition = transform.position;
		grassStartingRotation = grass.rotation;
	}

	private void Update()
	{
		var position = transform.position;
		grass.renderer.material.mainTextureOffset = offsetCoefficient * new Vector2(position.x - startingPosition.x, position.z - startingPosition.z);

		grass.rotation = grassStartingRotation;
	}
}
