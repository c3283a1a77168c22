/*
 * On start, schedules its object for destruction and, until then, keeps it active only when the
 * active scene's build index is 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class _T_MarkAsDestroy : MonoBehaviour
{
    private void Start()
    {
       
        Destroy(gameObject);

        int buildInedx = SceneManager.GetActiveScene().buildIndex;
        gameObject.SetActive(buildInedx==3);
    }
}
