/*
 * Scene object behaviour that holds a list of motion names and a default motion; its prepare, quit
 * and seek steps do nothing and it supplies no config file.
 */
using Evravel.Data.Character;
using UnityEngine;
using Vision.MovieDirector;

public class AnimatableSceneObjectBehaviour : SceneObjectBehaviour
{
   
    /// <summary>
    /// motion arrays
    /// </summary>
    public string[] Motions { get; set; }

    public virtual string DefaultMotion { get; set; }

    public override void Prepare()
    {
    
    }

    public override void QuitPlay()
    {
       
    }

    public override void Seek(float time)
    {
        
    }

    internal override VisionFile GetConfigFile()
    {
        return null;
    }
}
