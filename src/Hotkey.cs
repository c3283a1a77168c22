/*
 * Holds a key combination of up to two modifier keys plus a main key, and checks whether the
 * modifiers are held.
 */
using UnityEngine;


public struct Hotkey
{

    public KeyCode CMD;
    public KeyCode CMD2;
    public KeyCode Key;
    public Hotkey(KeyCode cMD, KeyCode key)
    {
        this.CMD = cMD;
        // None marks the second modifier as unused, so Ready checks only CMD and this equals the
        // three-argument form given KeyCode.None.
        this.CMD2 = KeyCode.None;
        this.Key = key;
    }
    public Hotkey(KeyCode cMD, KeyCode cMD2, KeyCode key)
    {
        this.CMD = cMD;
        this.CMD2 = cMD2;
        this.Key = key;
    }
    public bool Ready()
    {
        // Only the modifiers are read through UserInputUtility.Get; Key is not consulted here.
        if (CMD2 == KeyCode.None)
            return UserInputUtility.Get(CMD);
        else
            return UserInputUtility.Get(CMD) && UserInputUtility.Get(CMD2);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Equal only when CMD, CMD2 and Key all match.
        if (obj is Hotkey)
        {
            var key = (Hotkey)obj;
            if (key.CMD != CMD)
                return false;
            if (key.CMD2 != CMD2)
                return false;
            if (key.Key != Key)
                return false;
            return true;
        }
        return false;
    }

}
