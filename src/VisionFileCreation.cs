/*
 * Adapts the untyped handler interface to a typed virtual: Handle casts with as, so a file of
 * another type reaches handle as null. The base and debug-name handlers do nothing.
 */
using Vision.MovieDirector;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;

public class VisionFileCreation<T> : IVisionFileCreateHandler where T:VisionFile
{
    public void Handle(VisionFile file)
    {
        handle( file as T);
    }

    protected virtual void handle(T tfile)
    {
    }

}

public class VisionFileCreationDebugName : VisionFileCreation<VisionFile>
{
    protected override void handle(VisionFile file)
    {
    }
}
