/*
 * A two-key navigation path of type NaviRotate. Its from and to properties read and write keys 0
 * and 1, which the constructor creates, and LitJson skips both properties when serializing.
 */
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role;
using Vision.MovieDirector.Role.AI;

[System.Obsolete]
public class RoleNaviPathRotate : RoleNaviPath_2_0
{
    [LitJson.IgnoreAttribute]
    public RoleNaviPathKey from
    {
        get
        {
            return this[0];
        }
        set
        {
            Keys[0] = value;
        }
    }
    [LitJson.IgnoreAttribute]
    public RoleNaviPathKey to
    {
        get
        {
            return this[1];
        }
        set
        {
            Keys[1] = value;
        }
    }

    public RoleNaviPathRotate()
        : base()
    {
        Type = NaviType.NaviRotate;
        // Keys is replaced with a new list, so after construction the path holds exactly these two
        // keys.
        Keys = new List<RoleNaviPathKey>();
        this.Keys.Add(new RoleNaviPathKey());
        this.Keys.Add(new RoleNaviPathKey());
    }
}
