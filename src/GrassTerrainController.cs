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
		var temp = transform.position;
		grass.renderer.material.mainTextureOffset = offsetCoefficient * new Vector2(temp.x - startingPosition.x, temp.z - startingPosition.z);

		grass.rotation = grassStartingRotation;
	}
}
