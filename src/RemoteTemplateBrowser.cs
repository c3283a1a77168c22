/*
 * On Awake, gives the asset panel on the same object a provider that fetches assets through
 * TelvarelRequest.GetCode and prefixes their materials with "tpl-".
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoteTemplateBrowser : MonoBehaviour
{
    [SerializeField] private RectTransform templateContainer;

    void Awake()
    {
        GetComponent<EvravelAssetPanel>().provider=new TelvarelAssetProvider((t) =>
        {
            var assets= TelvarelRequest.GetCode(t);
            assets.material_prefix = "tpl-";
            return assets;
        });
    }

	// Update is called once per frame
	void Update () {
		
	}
}
