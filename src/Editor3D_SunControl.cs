/*
 * Lets the user set the sun light's colour with hue, saturation and value sliders, and tints a
 * marker on the sun to match. Start reads the light's current colour into the sliders. After that,
 * every slider change rebuilds the colour, updates the three labels and recolours the marker
 * materials. A button selects the sun in the runtime editor and focuses the scene view.
 */
using System.Collections.Generic;
using Battlehub.RTCommon;
using Battlehub.RTHandles;
using UnityEngine;
using UnityEngine.UI;

public class Editor3D_SunControl : MonoBehaviour
{
    class SunLightPointer : MonoBehaviour
    {
        List<Material> materials = new List<Material>();

        /// <summary>
        /// Each child renderer gets its own material copy, so recolouring the marker leaves the
        /// original material unchanged.
        /// </summary>
        internal void Init(Light sun)
        {
            this.sun = sun;
            foreach (var meshr in GetComponentsInChildren<MeshRenderer>())
            {
                Material mat = new Material(meshr.material);
                meshr.sharedMaterial=mat;
                materials.Add(mat);
            }
        }
        internal void sync()
        {
           foreach (var item in materials)
            {
                item.color = sun.color;
            }
        }

         private Light sun;
    }
    
    [SerializeField]
    private Light sun;
    [SerializeField]
    
    private Slider hue;
    [SerializeField]
    
    private Slider s;
    [SerializeField]

    private Slider v;
    [SerializeField]
    
    private Text ht;
    [SerializeField]
    
    private Text st;
    [SerializeField]
    
    private Text vt;
    private SunLightPointer sunctrol;

    [Header("Options")]
    [SerializeField]
    Button selectCtrl;

    // Start is called before the first frame update
    void Start()
    {
        sunctrol = sun.gameObject.AddComponent<SunLightPointer>();
        sunctrol.Init(sun);
        float h,s_,v_;
        Color.RGBToHSV(sun.color,out h,out s_,out v_);
        // Slider values are set before listeners are added, so these assignments trigger no
        // updates; the explicit call below then fills the labels and colour once.
        hue.value = h;
        s.value = s_;
        v.value = v_;
        selectCtrl.onClick.AddListener(selectSunlight);
        hue.onValueChanged.AddListener(onModifyCustomValue);
        s.onValueChanged.AddListener(onModifyCustomValue);
        v.onValueChanged.AddListener(onModifyCustomValue);
        onSliderValueChanged();
        
    }

    private void selectSunlight()
    {
        IOC.Resolve<IRTE>().Selection.activeGameObject = sun.gameObject;
        // Focus runs only when a RuntimeSceneComponent exists.
        FindObjectOfType<RuntimeSceneComponent>()?.Focus();
    }

    private void onModifyCustomValue(float arg0)
    {
        onSliderValueChanged();
    }

    private void onSliderValueChanged()
    {
        // Hue shows as 0–255 and the others as 0–100, truncated: hue 0.5 shows 127 and saturation
        // 0.333 shows 33.
        ht.text = ((int)(hue.value * 255f)).ToString();
        vt.text = ((int)(v.value * 100f)).ToString();
        st.text = ((int)(s.value * 100f)).ToString();
        sun.color = Color.HSVToRGB(hue.value,s.value,v.value);
        sunctrol.sync();
    }
}
