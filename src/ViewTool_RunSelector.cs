/*
 * isReadyStart always returns false, so the tool never reports ready; every other member calls
 * TalbevikDebug.NotImplementedException, and isFinished then returns false.
 */
using System;
using UnityEngine;

public class ViewTool_RunSelector : IViewTool
{
    public void Begin(Transform vctmb)
    {
        TalbevikDebug.NotImplementedException();
    }

    public void End(Transform vctmb)
    {
        TalbevikDebug.NotImplementedException();
    }

    public bool isFinished()
    {
        TalbevikDebug.NotImplementedException();
        return false;
    }

    public bool isReadyStart()
    {
        return false;
    }

    public void Update(Transform vctmb)
    {
        TalbevikDebug.NotImplementedException();
    }
}
