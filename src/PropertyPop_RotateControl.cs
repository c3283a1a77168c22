/*
 * Rotation and flip popup for the current scene selection. Moving the slider only sets
 * m_IsRotationChange. The next Update then applies the slider angle to the one selected object or
 * to the group of several. Each SelectionHandle call also marks the state dirty, so the next frame
 * reads the angle back from the objects into the slider and field. The number field drives the
 * slider with the angle wrapped into -180..180. An empty selection disables all four controls.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PropertyPop_RotateControl : PropertyPop, IPointerClickHandler
{
    [SerializeField]
    private Slider rotationSlider;

    [SerializeField]
    private GaldaNixDrawer_NumberField rotationField;

    [SerializeField]
    private Button horizonFlip;

    [SerializeField]
    private Button verticalFlip;
    public Toggle toggle { get; private set; }

    bool m_IsStateDirty;   
    bool m_IsRotationChange;
    UserDetectable body;

    void Start()
    {
        // The first child's UserDetectable is kept so that OnPointerClick can ignore clicks while
        // the pointer is over it.
        body = transform.GetChild(0).GetComponent<UserDetectable>();
        RegisterEvent();
        // Puts the slider at 0 before any selection has been read.
        fieldValueChanged(0);
        rotationField.ClampAngle180 = true;
    }

    bool lockField;
    void fieldValueChanged(float arg0)
    {
        if (lockField) return;

        // Wraps into -180..180. For example, 270 gives -90, -190 becomes 170 after adding 360, and
        // 540 leaves 180, which is kept.
        float angle = arg0;
        angle %= 360f;
        if (angle < 0)
        {
            angle += 360;
        }
        if (angle > 180)
            angle -= 360;


        rotationSlider.value = angle;
    }

    void Update()
    {
        DirtyCheckRotationValue();
        DirtyCheckUIStates();
    }

    void DirtyCheckRotationValue()
    {
        if (m_IsRotationChange)
        {
            // All controls are enabled first, and only the empty-selection callback turns them off
            // again. So they stay enabled for one or more selected objects.
            rotationSlider.interactable = true;
            rotationField.interactable = true;
            horizonFlip.interactable = true;
            verticalFlip.interactable = true;

            m_IsRotationChange = false;
            SelectionHandle(
            empty: () =>
            {
                rotationSlider.interactable = false;
                rotationField.interactable = false;
                horizonFlip.interactable = false;
                verticalFlip.interactable = false;

            }, single: obj =>
            {
                float angle = rotationSlider.value;
                // One object takes the angle directly; several are rotated together as a group.
                obj.SetRotation(angle);
            }, multiple: objs =>
            {
                float angle = rotationSlider.value;
                SceneObjectScreen.GetGroup(objs).SetRotation(angle);
            });
        }
    }
    void DirtyCheckUIStates()
    {
        if(m_IsStateDirty)
        {
            rotationSlider.interactable = true;
            rotationField.interactable = true;
            horizonFlip.interactable = true;
            verticalFlip.interactable = true;

            // SelectionHandle sets this flag again, so once started this read-back repeats on
            // every following frame.
            m_IsStateDirty = false;
            SelectionHandle(
                empty: () =>
                {
                    rotationSlider.interactable = false;
                    rotationField.interactable = false;
                    horizonFlip.interactable = false;
                    verticalFlip.interactable = false;

                }, single: obj =>
                {
                    // Maps to at most 180. For example, 350 becomes -10.
                    float angle = obj.GetRotation();
                    angle %= 360f;
                    if (angle > 180)
                        angle -= 360f;
                    // Setting the slider raises sliderValueChanged when the value differs, so the
                    // next frame writes this same angle back to the selection.
                    rotationSlider.value = angle;

                    rotationField.Value = angle;
                }, multiple: objs =>
                {
                    float angle = SceneObjectScreen.GetGroup(objs).GetRotation();
                    angle %= 360f;
                    if (angle > 180)
                        angle -= 360f;
                    rotationSlider.value = angle;
                    rotationField.Value = angle;
                });
        }
    }

    void RegisterEvent()
    {
        rotationSlider.onValueChanged.AddListener(sliderValueChanged);
        rotationField.OnValueChanged.AddListener(fieldValueChanged);
        horizonFlip.onClick.AddListener(horizonFlipObject);
        verticalFlip.onClick.AddListener(verticalFlipObject);
    }

    private void SelectionHandle(Action empty, Action<SceneObjectScreen> single, Action<SceneObjectScreen[]> multiple)
    {
        SetStateDirty();
        PropertyPop_LayerControl.HandleSelectionObjects(empty, single, multiple);
    }

    private void SetStateDirty()
    {
        m_IsStateDirty = true;
    }

    void horizonFlipObject()
    {
        SelectionHandle(empty: null, single: obj =>
        {
            obj.SetHorizonFlip();
        }, multiple: objs =>
        {
            // Several objects are mirrored about their mean x and then flipped one by one. For
            // example, x values 0 and 100 around the centre 50 swap to 100 and 0.
            Vector2 flipPos = GetCenterOfPosition(objs);
            for (int i = 0; i < objs.Length; i++)
            {
                SceneObjectScreen obj = objs[i];
                Vector2 pos = obj.Rect.anchoredPosition;
                float distanceOffY = pos.x - flipPos.x;
                pos.x = flipPos.x - distanceOffY;
                obj.Rect.anchoredPosition = pos;
                obj.SetHorizonFlip();
            }
        });
    }

    void verticalFlipObject()
    {
        SelectionHandle(empty: null, single: obj =>
            {
                obj.SetVerticalFlip();
            }, multiple: objs =>
            {
                // The same mirroring as the horizontal flip, done on y about the mean y.
                Vector2 flipPos = GetCenterOfPosition(objs);

                for (int i = 0; i < objs.Length; i++)
                {
                    SceneObjectScreen obj = objs[i];
                    Vector2 pos = obj.Rect.anchoredPosition;
                    float distanceOffY = pos.y - flipPos.y;
                    pos.y = flipPos.y - distanceOffY;
                    obj.Rect.anchoredPosition = pos;

                    obj.SetVerticalFlip();
                }
            });
    }

   private Vector2 GetCenterOfPosition(SceneObjectScreen[] objs)
    {
        // The mean of the anchored positions. For example, (0,0) and (100,40) give (50,20). An
        // empty array throws instead of dividing by zero.
        if (objs.Length == 0) throw new Exception("can not get center for no objects.");

        Vector2 center = Vector2.zero;
        foreach (var o in objs)
        {
            center += o.Rect.anchoredPosition;
        }
        center /= objs.Length;

        return center;
    }

    void sliderValueChanged(float arg0)
    {
        m_IsRotationChange = true;
    }

    /// <summary>
    /// The toggle is kept so that an outside click can turn it off.
    /// </summary>
    public void SetOn(Toggle refobj)
    {
        base.SetOn();
        toggle = refobj;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(body && body.MouseOn)
        {
            return;
        }

        // With a toggle, turning it off lets the toggle's listener close the popup. Without one,
        // the popup closes itself.
        if (toggle != null)
        {
            toggle.isOn = false;
            toggle = null;
        }
        else
        {
            SetOff();
        }
        

    }
}
