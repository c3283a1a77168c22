/*
 * Empty subclass of UI Graphic adding no members to its base.
 */
using UnityEngine.UI;

public class SAMPLE_IMG : Graphic {

}
