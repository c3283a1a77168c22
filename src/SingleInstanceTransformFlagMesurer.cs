/*
 * Shows a short-lived measurement bar in the UI. UpdateInfo reparents the one shared bar under a
 * given root, sizes it, places two labels and keeps it visible for aliveTime seconds after the
 * latest call, and Update hides it once that deadline passes. A static instance, set in Start or
 * found with FindObjectOfType on demand, lets callers reach the bar without holding a reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleInstanceTransformFlagMesurer : MonoBehaviour
{
    float aliveTime = 1f;
    private static SingleInstanceTransformFlagMesurer instance;

    [SerializeField] RectTransform main;
    [SerializeField] Text fieldFrom;
    [SerializeField] Text fieldTo;
    [SerializeField] RectTransform fieldFromRect;
    [SerializeField] RectTransform fieldToRect;

    private float timeToKill;

    void Start()
    {
        instance = this;
        // Hidden until the first UpdateInfo call.
        Kill();
    }
    private void OnDestroy()
    {
        // Clears the static reference only if it still points at this object.
        if (this==instance)
        {
            instance = null;
        }
    }

    void Update()
    {
        if (isAlive())
        {
            if (timeToKill<Time.time)
            {
                Kill();
            }
        }
    }

    bool isAlive()
    {
        return main.gameObject.activeInHierarchy;
    }

    void Kill()
    {
        main.gameObject.SetActive(false);
    }

    void Active()
    {
        // Each call pushes the deadline forward, so repeated updates keep the bar on screen.
        timeToKill = Time.time + aliveTime;
        main.gameObject.SetActive(true);
    }

    public void UpdateInfo(Transform root , float anchorp1 , float anchorf1 , float anchorf2 , float size , string txt1, string txt2)
    {
        Active();
        main.transform.SetParent(root);
        main.anchoredPosition = new Vector2(anchorp1, 0f);
        fieldFromRect.anchoredPosition = new Vector2(anchorf1 / 2f, 0f);
        // The From label sits mid-way through the first span and the To label mid-way through the
        // last; e.g. size 200 and anchorf2 40 put To at x=180.
        fieldToRect.anchoredPosition = new Vector2(size - anchorf2 / 2f, 0f);
        // A label shows only for spans above 30 units: 30 hides it, 31 shows it.
        fieldFromRect.gameObject.SetActive(anchorf1 > 30f);
        fieldToRect.gameObject.SetActive(anchorf2 > 30f);
        fieldFrom.text = txt1;
        fieldTo.text = txt2;
        main.sizeDelta = new Vector2(size, 16f);
        // As first sibling it is drawn before, and so behind, the root's other children.
        main.transform.SetAsFirstSibling();
    }

    public static SingleInstanceTransformFlagMesurer GetInstance()
    {
        if (instance==null)
        {
            instance = FindObjectOfType<SingleInstanceTransformFlagMesurer>(); 
        }
        return instance;
    }
}
