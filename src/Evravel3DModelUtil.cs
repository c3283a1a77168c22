/*
 * Reports any zip archive as a zipped FBX model; every other file is unknown.
 */
using Ionic.Zip;
public class Evravel3DModelUtil
{
    public static EvravelModelType checkModelType(string fileName)
    {
        if (ZipFile.IsZipFile(fileName))
        {
            return EvravelModelType.ZippedFbx;
        }
        return EvravelModelType.Unknow;
    }
}
