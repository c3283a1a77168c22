/*
 * Adds a tracer thumbnail (Timeline_CameraFlagTracer) to the camera marker; the tracer follows the
 * marker horizontally and shows whether it is selected. Selection means the editor's active
 * GameObject is the marker's 3D model; it is polled every frame and pushed to the tracer only when
 * it changes. SetReference creates the tracer once from the parent's previewPrefab, places it
 * beside that prefab and records the parent if none is set. The pooling calls are forwarded to the
 * tracer as well.
 */
using UnityEngine;
using Vision.MovieDirector;

public class Timeline_CameraFlag2 : Timeline_CameraFlag
    , IInteractable
{

    [SerializeField]
    private Timeline_CameraFlagTracer preview;


    internal bool isSelected
    {
        get
        {
            // Casting to object compares references and bypasses Unity's overloaded ==. With no
            // model and nothing selected, both sides are null and this reports true.
            return (object)VAEditor.RuntimeEditor_BT.Selection.activeGameObject == (object)visibleCam?.gameObject;
        }
    }

    bool lastFrameSelectedState = false;


	private bool m_Interactable = true;
    public bool Interactable
    {
        get
        {
            return m_Interactable;
        }

        set
        {
            SetInteractable(value);
        }
    }

    protected override void Start()
    {
        base.Start();
        onSelectedStateChanged();
    }

    protected override void Update()
    {
        base.Update();
        // Polled every frame, so the tracer's style is updated only on a state change.
        if (lastFrameSelectedState != isSelected)
            onSelectedStateChanged();
    }

    private void onSelectedStateChanged()
    {
        preview?.SetSelected(this.isSelected);

        lastFrameSelectedState = isSelected;
    }

    protected override void onDragPositionChanged()
    {
        tryUpdatePreviewTracerPosition();
    }


    public override void Recycle()
    {
        base.Recycle();
        preview?.Recycle();
    }

    public override void Prepare()
    {
        base.Prepare();
        preview?.Prepare();
    }




    internal override void Refresh()
    {
        base.Refresh();
        preview.name = "prev_" + name;
        preview.transform.SetAsLastSibling();
        // The tracer is hidden while the parent track is folded.
        if (parent.isFold)
            preview.gameObject.SetActive(false);
        else
            preview.gameObject.SetActive(true);


        tryUpdatePreviewTracerPosition();
        // Relies on base.Refresh having ensured visibleCam, then recolors the model's outline for
        // the selection state.
        if (isSelected)
            visibleCam.MarkAsSelected();
        else
            visibleCam.MarkAsDeselected();

    }

    private void tryUpdatePreviewTracerPosition()
    {
        if (preview)
            if (preview.gameObject.activeInHierarchy)
            {
                // The thumbnail is re-rendered only while playback is stopped, but its position is
                // copied every time.
                if (!Player.isPlaying)
                {
                    preview.Refresh();
                }
                preview.Rect.anchoredPosition = Rect.anchoredPosition;
            }
    }

    internal override void SetReference(Timeline_Camera.FlagsDetail flagsDetail, Timeline_Camera parent)
    {
        base.SetReference(flagsDetail, parent);
        // Only the first call creates the tracer; later calls, including those after pooling,
        // reuse it.
        if (preview == null)
        {
            var prefab = parent.previewPrefab;
            preview = GameObject.Instantiate(prefab, prefab.transform.parent);
            this.preview.SetParent(this);
            preview.gameObject.SetActive(true);

        }

        if (this.parent == null)
        {
            this.parent = parent;
        }

    }

    public void SetInteractable(bool val)
    {
        m_Interactable = val;
        // Requires the tracer to exist, that is, SetReference has run.
        preview.SetInteractable(Interactable);
    }

   
}
