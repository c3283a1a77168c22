/*
 * Keeps a target GameObject on this object's position and rotation, and mirrors this object's
 * enabled state onto it. The target carries an alt_Image_binder pointing back here. The binder
 * deactivates the target when this object is inactive in the hierarchy, or when a different binder
 * has replaced it, as happens after InstantiateAltObject.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;

class alt_Image_binder : MonoBehaviour
{
    alt_Image alt;

    void Update()
    {
        if (!alt.gameObject.activeInHierarchy || !alt.MatchBoth(this))
        {
            gameObject.SetActive(false);
        }
    }

    internal void SetTarget(alt_Image alt_Image)
    {
        this.alt = alt_Image;
    }
}
public class alt_Image : MonoBehaviour
{
    [SerializeField]
    GameObject target;
    alt_Image_binder binder;

    private void Start()
    {
        TryUpdateBinder();
    }

    void TryUpdateBinder()
    {
        if (binder == null)
        {
            binder = target.RawComponent<alt_Image_binder>();
            binder.SetTarget(this);
        }
    }

    void Update()
    {
        UpdateLocation();
    }

    public void InstantiateAltObject()
    {
        // The clone becomes the target with its own binder, so the old copy's binder no longer
        // matches and hides its object on its next Update.
        target = Instantiate(target, target.transform.parent);
        binder = target.RawComponent<alt_Image_binder>();
        binder.SetTarget(this);
    }

    public void SetAltImage(bool state)
    {
        TryUpdateBinder();
        target.SetActive(state);
    }

    void UpdateLocation()
    {
        target.transform.position = transform.position;
        target.transform.rotation = transform.rotation;
    }

    private void OnEnable()
    {
        TryUpdateBinder();
        name = "# " + GetHashCode();
        target.gameObject.SetActive(true);
    }
    private void OnDisable()
    {
        TryUpdateBinder();
        target.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        print("destroy target.");
    }

    internal bool MatchBoth(alt_Image_binder alt_Image_binder)
    {
        return binder == alt_Image_binder;
    }
}
