/*
 * Logs the number 1 to the Unity console once on start.
 */
using UnityEngine;

public class amzAssetDemo : MonoBehaviour
{
	private void Start()
	{
		Debug.Log(1);
	}
}
