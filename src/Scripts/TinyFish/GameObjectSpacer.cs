/*
 * Runs in the editor on validation and spaces the children returned by GetChildren in list order:
 * each keeps its y, and child i moves to the smallest child x and z plus i times _spacingX and
 * _spacingZ.
 */
using UnityEngine;
using System.Collections.Generic;
using peldador.Utils;

public class GameObjectSpacer : MonoBehaviour
{
	[SerializeField]
	public float _spacingX;
    [SerializeField]
    public float _spacingZ;

	void OnValidate ()
	{
		List<Transform> trapList = new List<Transform> (transform.GetChildren ());

		// Origins are taken before any child moves, so with a smallest x of 5 and _spacingX 2 the
		// children land at x 5, 7, 9 and so on.
		float originX = trapList.Min (transf => transf.transform.position.x);
		float originZ = trapList.Min (transf => transf.transform.position.z);
		for (int i = 0; i < trapList.Count; ++i)
		{
			trapList [i].transform.position = new Vector3 (originX + (_spacingX * i), trapList [i].transform.position.y, originZ + (_spacingZ * i));
		}
	}
}
