/*
 * Prepare looks up a scene object by uid, and Run deactivates it if it was found.
 */
using UnityEngine;

public class VisionMakeObjectInvisible
{
	public string objectUid;
	SceneObjectMono obj;

	public void Prepare()
	{
		this.obj = VAEditor.Find(this.objectUid);
	}

	public void Run()
	{
		if (obj)
		{
			obj.gameObject.SetActive(false);
		}
	}
}
