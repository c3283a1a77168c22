/*
 * Stores a list of T as a VisionFile in UTF-8 JSON: CopyThisTo writes the whole object to a
 * stream, and ReadFile or ReadFrom parse JSON into a temporary instance and take over only its
 * list. It lists no dependencies and never reports itself dirty.
 */
using System.IO;
using System.Collections.Generic;
using Vision.MovieDirector;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public   class VisionCollectionFile<T> : VisionFile  
{
    public List< T > list=new List<T>();

    public override bool MarkAsDirty => false;

    public override void CopyThisTo(Stream s)
    {
        string visionFile =VisionHelper.ToJson( this,false);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(visionFile);
        s.Write(bytes,0,bytes.Length);
    }


    public override void ReadFile(string filename)
    {
        try
        {
            var str = System.IO.File.ReadAllText(filename);
            // Any read or parse failure is swallowed, leaving list and Name as they were.
            var cf = JsonMapper.ToObject<VisionCollectionFile< T>>(str);
            this.list = cf.list;
            this.Name = System.IO.Path.GetFileName(filename);
        }
        catch { }
    }

    public override List< string> ListDependence()
    {
        return new List< string>();
    }

    public override void ReadFrom(Stream s)
    { 
        // Reads the entire stream from position 0 wherever it currently stands; Name is not set on
        // this path.
        int count = (int)s.Length;
        s.Position = 0;
        byte[] bytes = new byte[count];
        s.Read(bytes, 0, count);

        VisionCollectionFile  <T>cf = JsonMapper.ToObject<VisionCollectionFile<T>>(System.Text.Encoding.UTF8.GetString(bytes));
        this.list = cf.list;

         TalbevikDebug.LogWarning("UnSetName");  
      
    } 
}
