/*
 * A pooled component whose Prepare and Recycle only switch its GameObject on and off.
 * DataStructGameObject is marked Serializable so a pool of these can be set up in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Vision.MovieDirector.Role.AI;
using UnityEngine.Events;

public class RecycleableGameObject : MonoBehaviour, IRecyclable
{
    public void Prepare()
    {
        this.gameObject.SetActive(true);
    }

    public void Recycle()
    {
        this.gameObject.SetActive(false);
    }
}

[Serializable]
class DataStructGameObject: UIPanelDataStruct<RecycleableGameObject>
{

}
