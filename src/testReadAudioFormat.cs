using UnityEngine;

/// <summary>
/// Has no behaviour yet.
/// </summary>
public class testReadAudioFormat : MonoBehaviour
{


	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
