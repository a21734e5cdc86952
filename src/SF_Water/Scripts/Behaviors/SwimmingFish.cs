/*
 * Moves the object steadily along the facing of its first child, which OnValidate rotates from
 * _fishAngle, and starts the swim animation at a random point.
 */
using UnityEngine;

public class SwimmingFish : MonoBehaviour 
{
	[Range(10, 500)]
	[SerializeField] private float _movementSpeed;
	[SerializeField, Range(0,360)] 
	private float _fishAngle;

	private Transform mMyTransform;
	private Transform mChildTransform;

	private void Awake()
	{
		mMyTransform = transform;
		mChildTransform = GetChildTransform();
		GetComponentInChildren<Animator>().Play("SwimmingFish", 0, UnityEngine.Random.Range(0f,1f));
	}

	private Transform GetChildTransform()
	{
		return transform.GetChild(0).transform;
	}

	private void Update()
	{
		// At _fishAngle 0 the child is rotated 90 degrees, its up is (-1,0,0), so the fish moves
		// toward +x at _movementSpeed per second.
		mMyTransform.Translate(_movementSpeed*Time.deltaTime*-mChildTransform.up);
	}

	void OnValidate()
	{
		GetChildTransform().rotation = Quaternion.Euler(new Vector3(0,0,_fishAngle+90f));
	}
}
