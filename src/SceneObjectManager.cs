using System;
using System.Collections.Generic;
using v3dCharacter.Character;
using Newtonsoft.Json;
using TalbevikCor.Network;
using UnityEngine;




public class CharacterObject
{
    public CharacterDataObject m_data_obj;
    public GameObject Character;
    public Texture2D thumbnail;
}
/// <summary>
/// Reference from runtment scene object manager.
/// As archive object.
/// This is only for runtment.
/// </summary>
[Obsolete("Do not use sql anymore.",true)]
public static class CharacterObjectDB
{
    private static SQLite4Unity3d.SQLiteConnection Conn;
    private static bool runinit;

    static CharacterObjectDB()
    {
        // The static constructor opens the connection the first time the class is touched. The
        // relative path depends on the working directory.
        Conn = new SQLite4Unity3d.SQLiteConnection("Data_RT\\characters.db", false);
        Initial();
    }

    internal static void Initial()
    {
        // 初始化链接数据库.
        // 初始化完善相关的表 
        if (runinit) return; runinit = true;
    }

    /// <summary>
    /// 创建一个缩略图标
    /// [独立线程需要调用这个方法, 同时此方法不是一个异步方法，需要隔线程进行调用.]
    /// 这个方法出现了Warning logs.
    /// </summary>
    private static Texture2D CreateThumbnail(GameObject @char)
    {
        // Produces a 128x128 preview of the model.
        return RuntimePreviewGenerator.GenerateModelPreview(@char.transform, 128, 128, false);
    }

    /// <summary>
    /// 这个方法用于添加角色到角色数据库.
    /// 考虑到会处理三方的角色模型什么的数据,  这非常不实际.
    /// 因此将原方法更改为不允许访问的方法. 
    /// </summary>
    /// <returns></returns>
    private static CharacterDataObject CrateCharacterData(CharacterDataObject mf)
    {
        return mf;
    }



    /// <summary>
    /// 注意: 这里发出的资源信息都是为V3D文件而定.
    /// </summary>
    [Obsolete(" NOT USE ANY MORE ",true)]
    internal static List<CharacterObject> GetCharacters()
    {
        return new List<CharacterObject>();
    }

   
}
