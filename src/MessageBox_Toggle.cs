/*
 * Component whose Start and Update are empty, so it adds no behaviour of its own.
 */
using UnityEngine;

public class MessageBox_Toggle : MonoBehaviour {
    void Start () {

    }

    void Update () {

    }
}
