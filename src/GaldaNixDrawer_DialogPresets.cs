/*
 * Lists the dialog-style prefabs from the role-dialog library and applies the chosen style to the
 * character. OnEnable fills the view and highlights the current dialogID while blockChangeCallback
 * makes SetCurrentNewDialogStyle return early, so filling the view does not write the content.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Vision.MovieDirector;

public class GaldaNixDrawer_DialogPresets : TalbevikCor.PropertyDrawer<GaldaNix_DialogPresets>
{
	[SerializeField] HiePropertties_DialogsPrefabs drawer;
	internal static System.Action dialogPropertiesDisableCallback;
	private bool blockChangeCallback;
	void OnEnable()
	{
		if(reference==null)return;
		drawer.SetParent(this);
		var features = Editor.Libraries.GetLibrary<BuiltInAssetRoleDialog>();
		if(features)
		{
			var current = features.List();
			blockChangeCallback = true;
			drawer.UpdatePrefabView(current);
			drawer.SetCurrentActived(reference.Content.data.dialogID);
			blockChangeCallback = false;
		}
		else
		{
			throw new System.Exception("Cannot Get BuiltInAssetRoleDialog");
		}
	}

	void OnDestroy()
	{
		dialogPropertiesDisableCallback?.Invoke();
		// The static callback runs once and is then cleared, so a later drawer starts without it.
		dialogPropertiesDisableCallback = null;
	}

	internal void SetCurrentNewDialogStyle(string dialogId)
	{
		if(blockChangeCallback)return;
		reference.Content.data.dialogID = dialogId;
		reference.Role.Canvas.HeadTrace.ChangeNewDialogStyle(reference.Content);
	}
}
