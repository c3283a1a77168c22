/*
 * Switches resource pages when a tab toggle turns on. It drives an Animator with the tab's index
 * and shows only the page at that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorUICanvasResource : MonoBehaviour {

    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Toggle[] itemTabs;
    [SerializeField]
    private ResourcePanelCanvasPage[] PagesToItems;

    private void Start()
    {
        for (int i = 0; i < itemTabs.Length; i++)
        {
            // Copies the loop variable so each listener keeps its own tab index instead of the
            // final value of i.
            int index = i;
            itemTabs[i].onValueChanged.AddListener((val) =>
            {
                if (val) { 
                    anim.SetInteger("TabIndex",index);
                    anim.SetTrigger("IndexChanged");
                    // Pages are paired with tabs by position. Tab 2 turning on shows
                    // PagesToItems[2] and hides every other page.
                    for(int count = PagesToItems.Length,j= 0; j < count; j++)
                    {
                        PagesToItems[j].MarkVisible(j == index);
                    }
                }
            }) ;
        }
    }
}
