// Stand-in for Unity's engine (UnityEngine): KeyCode, with Unity's numbers, the keys the scripts name.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        A = 97,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        H = 104,
        L = 108,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        V = 118,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308,
        LeftCommand = 310,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
