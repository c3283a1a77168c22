using System;
using System.Collections.Generic;
using System.Data.SQLite;

using UnityEngine;

using Object = UnityEngine.Object;


/// <summary>
/// !!! Funtional methods     !!!
/// !!! Should Not Use In App !!!
/// </summary> 

[Obsolete(" NOT USE ANY MORE ", true)] 
public class VADatabase
{
    /// <summary>
    /// 获取角色库中的角色列表
    /// </summary>
    /// <returns></returns>
    public static List<CharacterObject> EnumCharacters()
    {
        return CharacterObjectDB.GetCharacters();
    }
}
