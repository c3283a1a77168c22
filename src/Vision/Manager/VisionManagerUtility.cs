/*
 * Init only reports the start of initialisation through the given callback, passing false and a
 * message.
 */
using Vision.Manager.TempFileSys;
using System;

namespace Vision.Manager
{
    public static class VisionManagerUtility
    {
        public static void Init(Action<bool, string> logMaster)
        {
            logMaster(false, "开始初始化");
        }
    }
}
