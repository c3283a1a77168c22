/*
 * Base for raycast components on scene objects, each needing Init first.
 */
using TalbevikCor.Unity;
using UnityEngine;

public abstract class SceneObjectBehaviourCast : VisionRaycastComponent<SceneObjectMono>
{
    public abstract void Init();
}
