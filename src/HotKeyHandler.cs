/*
 * Binds a HotkeyUtil to the program's hotkey config on Awake, runs it every frame, and forwards
 * commands to it.
 */
using UnityEngine;

public class HotKeyHandler : MonoBehaviour
{
    HotkeyUtil m_HotkeyUtil = new HotkeyUtil();

    public HotkeyUtil HotkeyUtil => m_HotkeyUtil;

    private void Awake()
    {
        m_HotkeyUtil.Config = Global.Program.Hotkey;
    }

    public void SEND_CMD(HK_CMD cmd)
    {
        m_HotkeyUtil.SendCmd(cmd);
    }

    private void Update()
    {
        m_HotkeyUtil.Run();
    }
}
