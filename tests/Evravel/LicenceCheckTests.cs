/*
 * Checks, through reflection on EvravelLoginWindow's non-public static members, which content
 * levels are allowed while no user is signed in.
 */
using System.Reflection;
using Xunit;

[Collection("UnityEngine loop")]
public class LicenceCheckTests
{
    /// <summary>
    /// With no arguments it reads a static property; otherwise it picks the overload whose one
    /// parameter type equals the first argument's runtime type, so 0, 3f and (short)2 each reach a
    /// different overload.
    /// </summary>
    static object Call(string name, params object[] args)
    {
        var flags = BindingFlags.Static | BindingFlags.NonPublic;
        if (args.Length == 0) return typeof(EvravelLoginWindow).GetProperty(name, flags).GetValue(null);
        return typeof(EvravelLoginWindow).GetMethod(name, flags, null, new[] { args[0].GetType() }, null).Invoke(null, args);
    }

    [Fact]
    public void WithNobodySignedInOnlyFreeContentIsAllowed()
    {
        Assert.Null(EvravelLoginWindow.SigninedUser);
        Assert.False((bool)Call("isLogin"));
        Assert.True((bool)Call("isFreeUser"));
        // Without a user only level 0 passes, whatever numeric type the level comes in.
        Assert.True((bool)Call("isUserPrivilege", 0));
        Assert.False((bool)Call("isUserPrivilege", 1));
        Assert.False((bool)Call("isUserPrivilege", 3f));
        Assert.False((bool)Call("isUserPrivilege", (short)2));
    }
}
