/*
 * Shows a distance overlay around a navigation point: a root placed at the current point, with two
 * thin line rects stretched and rotated toward the previous and next points, each labelled with
 * the world distance. Screen positions are moved into the parent rect's space using offsets
 * rebuilt from the panel sizes on start and on every resolution change. The static UpdateInfo does
 * nothing until an instance has started or GetInstance has found one.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleInstanceMesureDistanceGrahpic : MonoBehaviour
{
    private static SingleInstanceMesureDistanceGrahpic instance;
    [SerializeField] RectTransform from, to;
    [SerializeField] Text txtFrom, txtTo;
    [SerializeField] RectTransform root;
    float offsetx;
    float offsety;

    private void Start()
    {
        instance = this;
        Deactive();
        // Delayed by 0.25 seconds; until then both offsets are zero.
        TalbevikCor.Unity.CoroutineHelper.DoInLater(() =>
        {
            GameObject.FindObjectOfType<SceneMainRectToCamera>().OnResolutionChanged.AddListener(programResolutionChanged);
            UpdateSpacing();
        }, 0.25f);
    }

    private void programResolutionChanged(int arg0, int arg1)
    {
        UpdateSpacing();
    }

    void UpdateSpacing()
    {
        Vector2 size = (root.parent as RectTransform).rect.size;
        float L = Global.Param.Get<float>("left_panel_width");
        float R = Global.Param.Get<float>("right_panel_width");
        float T = Global.Param.Get<float>("top_panel_height");
        float B = Global.Param.Get<float>("bottom_panel_height");

        // Space left beyond the panels and the parent rect, split in half; with a 1920 screen, L
        // 300, R 200 and width 1200, w = 110 and offsetx = 410, so screen x 410 maps to 0.
        float w = Screen.width - L - R - size.x;
        w /= 2;
        float h = Screen.height - T - B - size.y;
        h /= 2;
        offsetx = L + w;
        offsety = B + h;
    }

    Vector2 rScreenPosition2ScaledScreenPosition(Vector2 posi)
    {
        posi.x -= offsetx;
        posi.y -= offsety;
        return posi;
    }


    public void Active()
    {
        root.gameObject.SetActive(true);
    }
    public void Deactive()
    {
        root.gameObject.SetActive(false);
    }
    void updateInfo(w2sRoleNavPointAgent _from, w2sRoleNavPointAgent _current, w2sRoleNavPointAgent _to)
    {
        Vector2 currentPosi = _current.GetScreenRelativePosition();
        currentPosi = rScreenPosition2ScaledScreenPosition(currentPosi);
        root.anchoredPosition = currentPosi;
        if (_to != null)
        {
            to.gameObject.SetActive(true);
            var _to_posi = _to.GetScreenRelativePosition();
            _to_posi = rScreenPosition2ScaledScreenPosition(_to_posi);
            var shift = _to_posi - currentPosi;
            // The line is as long as the on-screen gap and 1 unit thick.
            to.sizeDelta = new Vector2(shift.magnitude, 1);
            // Vector2.Angle gives 0 to 180 degrees and the sign of shift.y picks the side; a shift
            // of (0, -5) gives 90 × -1 = -90.
            float v = Vector2.Angle(Vector2.right, shift) * (shift.y > 0 ? 1 : -1);
            to.rotation = Quaternion.Euler(0, 0, v);
            // Undoes the line's rotation on the label's parent so the text stays horizontal.
            txtTo.transform.parent.rotation = Quaternion.identity;
            // The label uses world distance, not screen distance, with one decimal and the unit
            // suffix "米".
            txtTo.text = Vector3.Distance(_current.transform.position, _to.transform.position).ToString("0.0") + "米";
        }
        else
            to.gameObject.SetActive(false);
        if (_from != null)
        {
            from.gameObject.SetActive(true);
            var _from_posi = _from.GetScreenRelativePosition();
            _from_posi = rScreenPosition2ScaledScreenPosition(_from_posi);

            // Measured from the previous point toward the current one, so this line points in the
            // direction of travel.
            var shift = currentPosi - _from_posi;
            from.sizeDelta = new Vector2(shift.magnitude, 1);
            float v = Vector2.Angle(Vector2.right, shift) * (shift.y > 0 ? 1 : -1);
            from.rotation = Quaternion.Euler(0, 0, v);
            txtFrom.transform.parent.rotation = Quaternion.identity;
            txtFrom.text = Vector3.Distance(_current.transform.position, _from.transform.position).ToString("0.0") + "米";
        }
        else
            from.gameObject.SetActive(false);
    }
    public static void UpdateInfo(w2sRoleNavPointAgent _from, w2sRoleNavPointAgent _current, w2sRoleNavPointAgent _to)
    {
        instance?.updateInfo(_from, _current, _to);
    }

    public static SingleInstanceMesureDistanceGrahpic GetInstance()
    {
        if (instance == null)
        {
            // Searches the scene only while no instance is stored, then keeps the result.
            instance = GameObject.FindObjectOfType<SingleInstanceMesureDistanceGrahpic>();
        }
        return instance;
    }
}
