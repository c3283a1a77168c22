/*
 * A serializable record of one tutorial step's name, type, text and values, and a component
 * holding a TutorialProfile of such records.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialCreateData
{
    public string StepName;
    public TutorialType type;
    public string Telling;
    public SerializableValue[] values;
}

public class TutorialCreation : MonoBehaviour
{
    [SerializeField]
    private TutorialProfile profile;
}
