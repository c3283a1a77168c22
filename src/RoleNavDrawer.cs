/*
 * Keeps one world-to-screen marker for each navigation key of a role and acts as an editor for
 * them. Update(CharacterMotivate) destroys all markers and stores the role. The per-frame Update
 * then walks the role's Keys, reuses markers already in the map or clones new ones from a hidden
 * template, numbers each from 1, and puts a rotate handle under the last key's marker. When a
 * marker was created, raycast targets are refreshed in the same Update. ScreenCanvas polls
 * CanClearDirty to know when to read the markers, and Init registers this provider with it.
 */
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using System.Collections.Generic;
using System;

public class RoleNavDrawer : MonoBehaviour, Iw2sWorldObjectProvider, IEditor
{
	[SerializeField] private w2sRoleNavPointAgent agentPrefab;
	
	[SerializeField] private w2sRoleNavPointAgentSelfRotate agentPrefab2;
	
	private CharacterMotivate navRole;
	
	private string path = "Prefabs/naviPathAgent";

	private string path_rotatable = "Prefabs/RotateAgentEndPoint";

	private Dictionary<RoleNaviPathKey, w2sRoleNavPointAgent>
		navMap = new Dictionary<RoleNaviPathKey, w2sRoleNavPointAgent>();

	private w2sRoleNavPointAgentSelfRotate lastMark;

	//new entry will be mark dirty.
	private bool isDirty = false;

	//flag for raycastable's updated..
	private bool markAsInstantiateNew;

	/// <summary>
	/// The templates are clones of the Resources assets and are kept hidden. Later Instantiate
	/// calls copy them, and only those copies are activated.
	/// </summary>
	void Start()
	{
		//instance to write.. can use path name..
		var gobjPrefab = Resources.Load<GameObject>(path);
		var process = UnityEngine.Object.Instantiate(gobjPrefab);
		agentPrefab = process.GetComponent<w2sRoleNavPointAgent>();
		agentPrefab.name = gobjPrefab.name;
		agentPrefab.gameObject.SetActive(false);

		var gobjPrefabRotatable = Resources.Load<GameObject>(path_rotatable);
		agentPrefab2 = UnityEngine.Object.Instantiate(gobjPrefabRotatable).GetComponent<w2sRoleNavPointAgentSelfRotate>();
		agentPrefab2.name = gobjPrefab.name + " 2";
		agentPrefab2.gameObject.SetActive(false);
	}

	void Update()
	{
		if (navRole != null)
		{
			UpdateAgentMapping();
		}
		if (markAsInstantiateNew)
		{
			markAsInstantiateNew = false;
			VAEditor.SetRaycastTargets(GetDrawnAgents());

			PathEditorIndexGUI.SetActive();
		}
	}

	internal void Init()
	{
		ScreenCanvas.CheckState();
		ScreenCanvas.Singleton.RegisterProvider(this);
	}

	/// <summary>
	/// to make sure, the object is append once. or else you can't stable!
	/// </summary>
	/// <returns></returns>
	public bool CanClearDirty()
	{
		// Reports the dirty flag once and then resets it, so a caller polling every frame acts
		// once per Update(reference) call.
		if (isDirty)
		{
			isDirty = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every call rebuilds from nothing: existing markers are destroyed and the map is emptied, so
	/// the next frame creates a marker for each key again.
	/// </summary>
	internal void Update(CharacterMotivate reference)
	{
		navRole = reference;
		RunClc();
		isDirty = true;
	}

	public void RunClc()
	{
		//remove all
		foreach (var go in navMap)
		{
			Destroy(go.Value.gameObject);
		}

		navMap.Clear();
	}

	void UpdateAgentMapping()
	{

		// Example: with three keys, the markers get indices 1, 2 and 3, and only the third is
		// checked for a rotate handle.
		for (int index = 0; index < navRole.Keys.Count; index++)
		{
			bool isEnd = index == navRole.Keys.Count - 1;
			int userIndex = index + 1;

			var key = navRole.Keys[index];
			if (navMap.ContainsKey(key))
			{
				//update
				navMap[key].SetIndex(userIndex);
			}
			else
			{
				//new
				var newAgent = createInstance();

				newAgent.SetKey(key);
				newAgent.SetIndex(userIndex);

				navMap.Add(key, newAgent);

				markAsInstantiateNew = true;
			}

			//最后一个 key; 添加一个 旋转点
			if (isEnd)
			{
				var endKeyAgent = navMap[key];

				// The handle is found by its child name, so it is made once per end marker. When
				// the end key changes, the handle under the previous end is destroyed before a new
				// one is made.
				if (!endKeyAgent.transform.Find("rotateHandle"))
				{
					try
					{
						if (lastMark)
						{
							DestroyImmediate(lastMark.gameObject);
							lastMark = null;
						}
					}
					catch
					{

					}

					var last = Instantiate(agentPrefab2);
					last.name = "rotateHandle";
					last.transform.SetParent(endKeyAgent.transform);
					last.gameObject.SetActive(true);

					last.transform.localPosition = Vector3.zero;
					last.transform.localRotation = Quaternion.identity;

					lastMark = last;
					
					endKeyAgent.SetRotateHandle(last);
				}
			}
		}
	}

	private w2sRoleNavPointAgent createInstance()
	{
		var go = Instantiate(agentPrefab);
		go.Parent = this;
		go.transform.SetParent(transform);
		go.gameObject.SetActive(true);
		return go;
	}

	internal ICollection<w2sRoleNavPointAgent> GetDrawnAgents()
	{
		return navMap.Values;
	}

	public Iw2sWorldObject[] GetIw2sWorldObject()
	{
		w2sRoleNavPointAgent[] agents = new w2sRoleNavPointAgent [navMap.Count];

		navMap.Values.CopyTo(agents, 0);

		return agents;
	}

	internal w2sRoleNavPointAgent FindAgent(RoleNaviPathKey key)
	{
		if ((navMap != null) && (navMap.ContainsKey(key)))
		{
			return navMap[key];
		}
		return null;
	}

	internal int IndexOf(w2sRoleNavPointAgent obj)
	{
		// Adds one, the same offset UpdateAgentMapping uses for SetIndex.
		return obj.GetIndexOfAgent() + 1;
	}

	public bool isActived {
		get {
			return m_isActived;
		}
		set {
			if (value)
				SetActive();
			else
				SetDeactive();
		}
	}

	bool m_isActived = false;

	//editor now..
	//send interests
	public virtual List<Hotkey> InterestHotkey {get;set;} = new List<Hotkey>();
	public virtual List<KeyCode> InterestKeyCode {get;set;} = new List<KeyCode>();

	/// <summary>
	/// gen num
	/// </summary>
	public virtual int EditorIndex {get;set;}



	//editing receiver..
	public virtual void Dispose()
	{

	}

	public virtual void SetActive()
	{
		m_isActived = true;
		onSetActived();
	}

	public virtual void SetDeactive()
	{
		m_isActived = false;
		onSetDeactived();
	}

	protected virtual void onSetActived()
	{ }

	protected virtual void onSetDeactived()
	{ }

	public virtual void ReceiveDown(KeyCode key)
	{}

	public virtual void ReceiveDown(Hotkey key)
	{}

	public virtual void ReceiveHold(KeyCode key)
	{}

	public virtual void ReceiveHold(Hotkey key)
	{}

	public virtual void ReceiveUp(KeyCode key)
	{}

	public virtual void ReceiveUp(Hotkey key)
	{}

	public virtual void Run()
	{}

	internal bool Delete(w2sRoleNavPointAgent agent)
	{
		// Removal happens only while the editor has an active selection, and the version is bumped
		// before Keys changes. Deleting the last key hands off to the role path editor and skips
		// the rebuild. Otherwise all markers are rebuilt through Update(navRole) and the selection
		// is marked dirty.
		if (ContentEditor.Singleton.Selection?.CurrentActive)
		{
			navRole.version++;

			navRole.Keys.Remove(agent.Reference);
			if (navRole.Keys.Count == 0)
			{
				//done
				Editor3D_RolePath.Singleton?.OnDeleteLastAgent();
				return true;
			}

			Update(navRole);
			print("remove an agent..");
			Editor3D_RolePath.UpdateGrey();

			ContentEditor.Singleton.Selection.CurrentActive?.SetDirty();

			return true;
		}

		return false;
	}





	public bool Copy()
	{
		TalbevikDebug.NotImplementedException();

		return false;
	}

	public bool Delete()
	{
		// Only marks the selected object's agent as deleted, and returns true even when no
		// GameObject is selected.
		var current = VAEditor.RuntimeEditor_BT.Selection.activeObject as GameObject;
		current?.GetComponent<w2sRoleNavPointAgent>().MarkAsDeleted();

		return true;
	}

	public bool Paste()
	{
		TalbevikDebug.NotImplementedException();

		return false;
	}

	public string EditorName {get;set;} = "Role Nav Path Line Editor";
}
