/*
 * Places characters in the scene. CreateCharacter builds a new character file, adds it to the
 * editor cache root and deploys it. InstantiateRole redeploys a character from an existing file.
 * Both go through Deploy, which instantiates the prefab at the file's stored transform and makes
 * sure a CharacterBehaviour exists before initializing its modules from the file.
 */
using UnityEngine;
using v3dCharacter.Character;

/// <summary>
/// 把角色素材放进场景: 实例化角色预制体, 挂上 CharacterBehaviour 并让它读工程里的角色文件.
/// 新建的角色另建一个角色文件记进工程.
/// </summary>
public static class AssetDeployer
{
    /// <summary>
    /// 新建角色: 新的角色文件记下来源, 角色数据和所选的预设, 角色放在 position/rotation.
    /// 返回的角色还没登记到编辑器, 设好名字等之后调用 OnCharacterCreateFinished.
    /// </summary>
    public static CharacterBehaviour CreateCharacter(ResourceContentCharacter source, CharacterOptions options,
        Vector3 position, Quaternion rotation, CharacterDataObject data, GameObject prefab)
    {
        var file = VisionFileCharacter.CreateEmpty();
        // Position and rotation go on the file first because Deploy reads the spawn transform from
        // the file, not from the arguments.
        file.position = position;
        file.rotation = rotation;
        Vision.MovieDirector.Editor.cache.Root.Add(file);

        var ctrl = Deploy(file, prefab, out _);
        ctrl.TellReferenceData(source);
        ctrl.SetData(data);
        // 预设已由调用者应用到预制体上, 这里只记进文件; 没有预设时为 null.
        if (options != null)
            file.SetActiveOption(options);
        ctrl.SetDefaultTransform(position, rotation);
        return ctrl;
    }

    /// <summary>
    /// 新建的角色登记到编辑器: 选中它, 并为它建时间轴.
    /// </summary>
    public static void OnCharacterCreateFinished(CharacterBehaviour ctrl)
    {
        VAEditor.CreateCharacter(ctrl);
    }

    /// <summary>
    /// 按工程里已有的角色文件重建角色 (打开工程时). 读素材数据 (TellReferenceData) 由调用者接着做.
    /// </summary>
    public static void InstantiateRole(VisionFileCharacter file, ResourceContentCharacter role, out GameObject obj, out CharacterBehaviour ctrl)
    {
        ctrl = Deploy(file, role.Character.Character, out obj);
    }

    static CharacterBehaviour Deploy(VisionFileCharacter file, GameObject prefab, out GameObject obj)
    {
        obj = Object.Instantiate(prefab);
        obj.name = prefab.name;
        obj.transform.position = file.position;
        obj.transform.rotation = file.rotation;
        var ctrl = obj.GetComponent<CharacterBehaviour>();
        // A prefab without a CharacterBehaviour gets one added, so every deployed object has a
        // controller for initRoleModules.
        if (!ctrl)
            ctrl = obj.AddComponent<CharacterBehaviour>();
        ctrl.initRoleModules(file);
        return ctrl;
    }
}
