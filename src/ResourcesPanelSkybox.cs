/*
 * A skybox resource panel that, after Start, downloads the skybox categories with retries, fills
 * the category dropdown, then queries all skybox assets and draws one pooled clip per asset. The
 * result array is stored in a dictionary keyed by the skybox category code. When
 * ResizeParentContainer is set, the template's parent is resized to fit two entries per row. A
 * second loader reads a paged listing in another response format and draws its entries one per
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalbevikCor.Unity;
using LitJson;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class ResourcesPanelSkybox : ResourcesPanel<ResourceContentDrawerSkybox>
{
    [SerializeField]
    bool ResizeParentContainer;
    [SerializeField]
    VisionSearchField keywordProvider;
    [SerializeField]
    Dropdown taxmony;

    [SerializeField]
    dataStruct ds;
    [System.Serializable]
    class dataStruct : UIPanelDataStruct<ResourcesPanelSkyboxClip>
    {
        protected override System.Func<ResourcesPanelSkyboxClip, bool> checkInVisibleMethod
        {
            get
            {
                return (obj) => { return true; };
            }
        }
    }
    private bool isDirty;
    private CategoryResponse category;
    private List<CategoryInfoUnityDropdownOption> Catlst;

    /// <summary>
    /// The search listeners are added before base.Start. The list is loaded by a coroutine pushed
    /// to a helper rather than started on this component.
    /// </summary>
    protected override void Start()
    {
        keywordProvider.OnKeyWordChanged.AddListener(keywordChanged);
        keywordProvider.OnKeywordSubmit.AddListener(ApplySearchItems);
        base.Start();
        ds.prefab.gameObject.SetActive(false);
        CoroutineHelper.PushCoroutine(GetSkyboxList());
    }

    private void ApplySearchItems(string arg0)
    {

    }

    private void keywordChanged(string arg0)
    {
    }

    private void Update()
    {
        if (isDirty)
        {
            isDirty = false;
        }
    }
    Dictionary<string, TelvarelAssetInfo[]> assetsTree = new Dictionary<string, TelvarelAssetInfo[]>();
    IEnumerator GetSkyboxList()
    {
        // Waits for the end of the frame, then loads the categories. If category is still null
        // afterwards, the load ends without touching the dropdown or sending the asset query.
        yield return new WaitForEndOfFrame();
        yield return GetTaxonomy();
        if (category == null) yield break;
        this.taxmony.ClearOptions();
        // The first option in Catlst pairs the caption label set below with the root skybox code,
        // and the server categories follow it, so the caption matches the first option.
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>(Catlst);
        this.taxmony.AddOptions(options);
        this.taxmony.captionText.text = "全部";
        UnityWebRequest unr = new UnityWebRequest(TelvarelRequest.FSV_Skybox.GetAssetsQueryAll(""));
        DownloadHandler downloader = unr.downloadHandler = new DownloadHandlerBuffer();
        var task = unr.SendWebRequest();
        yield return task;
        var result = downloader.text.ToObject<TelvarelQueryResponse>();
        var code = TelvarelRequest.GetCode("fsv.skybox");
        // Makes sure the category code has an entry, which the next line overwrites with the
        // latest list.
        if (!assetsTree.ContainsKey(code))
        {
            assetsTree.Add(code, null);
        }
        assetsTree[code] = result.data.list; SetDirty();
        var count = result.data.list.Length;
        foreach (TelvarelAssetInfo item in result.data.list)
        {
            Draw(item);
        }
        isDirty = false;
        if (ResizeParentContainer)
        {
            RectTransform tr = (RectTransform)this.ds.prefab.transform.parent;
            // Two entries per row, rounded up: 5 assets give 5/2 + 5%2 = 3 rows, and a height of
            // 123 * 3 - 15 = 354.
            int rows = (count / 2 + count % 2);
            var vec2 = tr.sizeDelta;
            vec2.y = 123 * rows - 15;
            tr.sizeDelta = vec2;
        }
    }

    private void Draw(TelvarelAssetInfo item)
    {
        var obj = ds.GetT();
        ds.alreadyDisplay.Add(obj);
        obj.SetRequest(item);
    }

    private void UpdatePanel()
    {
        Transform tr = this.ds.prefab.transform;
    }

    IEnumerator GetTaxonomy()
    {
        yield return new WaitForEndOfFrame();
        bool hasCallback = false;
        string error = string.Empty;
        bool started = false;
        bool doneWithNoError = false;
        CategoryResponse result = null;
        // The callback records the response and the error, counts a blank error as success, and
        // clears started so the loop can decide what to do next.
        Action<CategoryResponse, string> callback = (reponse, err) =>
        {
            result = reponse;
            error = err;
            doneWithNoError = string.IsNullOrWhiteSpace(err);
            hasCallback = true;
            started = false;
        };
        // On each pass, a request is started if none is pending and none has succeeded, while
        // retries remain. A pending request waits a frame. A finished request with an error lets
        // the next pass start another, and a success ends the loop. At most three requests are
        // made.
        int retry = 3;
        while (true)
        {
            if (!started)
            {
                if (!doneWithNoError)
                {
                    if (retry > 0)
                    {
                        retry--;
                        hasCallback = false;
                        started = true;
                        TelvarelHelper.DownloadCategory(TelvarelRequest.FSV_Skybox, callback);
                        continue;
                    }
                    else
                    {
                        // After three failed requests the coroutine stops and category is left
                        // unassigned, which GetSkyboxList checks.
                        Debug.LogError("超过尝试限制,无法从服务器加载天空盒子列表");
                        yield break;
                    }
                }
                else
                {
                    break;
                }
            }
            else
            {
                if (!hasCallback)
                    yield return new WaitForEndOfFrame();
                else
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        break;
                    }
                    else
                    {
                        Debug.LogError(error);
                    }
                }
            }
        }
        this.category = result;
        Catlst = new List<CategoryInfoUnityDropdownOption>();
        var code = TelvarelRequest.GetCode("fsv.skybox");
        Catlst.Add(new CategoryInfoUnityDropdownOption("全部", code));
        // Each server category becomes an option after the root entry, so option index 0 always
        // carries the root code.
        int c = this.category.data.categories.Length;
        for (int i = 0; i < c; i++)
        {
            Catlst.Add(this.category.data.categories[i]);
        }
    }

    IEnumerator generateDefSkyboxDatas()
    {
        // Requests page 0 with a page size of 9999, fetching the listing in one response.
        var text = GetUrl(0, 9999);
        var request = UnityWebRequest.Get(text);
        yield return request.SendWebRequest();
        if (request.isNetworkError)
        {
            Debug.LogError("NET WORK ERRPR");
            print(request.error);
            yield break;
        }
        else
        {
            var textString = DownloadHandlerBuffer.GetContent(request);
            EvravelRespone respone = null;
            try
            {
                // If parsing fails, the raw text is logged and respone stays null.
                respone = JsonMapper.ToObject<EvravelRespone>(textString);
            }
            catch  
            {
                Debug.LogError(textString);
            }
            GraphicAssetsRequest[] grs = respone.data;
            for (int i = 0; i < grs.Length; i++)
            {

                Draw(grs[i]);
                // Draws one entry per frame, which spreads the work over frames.
                yield return new WaitForEndOfFrame();
            }
            isDirty = false;
            if (ResizeParentContainer)
            {
                RectTransform tr = (RectTransform)this.ds.prefab.transform.parent;
                // Uses the same two-per-row sizing as GetSkyboxList.
                int rows = (grs.Length / 2 + grs.Length % 2);
                var vec2 = tr.sizeDelta;
                vec2.y = 123 * rows - 15;
                tr.sizeDelta = vec2;
            }
        }
        yield return null;
    }

    internal void SetDirty()
    {
        isDirty = true;
    }

    private void Draw(GraphicAssetsRequest request)
    {
        var obj = this.ds.GetT();
        this.ds.alreadyDisplay.Add(obj);
        obj.SetRequest(request);
    }

   
    /// <summary>
    /// 是否可绘制该Pant
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    public bool CanInstantiate(string title)
    {
        return false;
    }

    public void InstantiateSkybox(string skyboxname)
    {
    }

    string GetUrl(int page, int pageSize, string keywords = "")
    {
        // The type id is fixed at 0 and the keyword defaults to empty. The address template goes
        // through ServerAddress.Resource before the values are formatted in.
        int TypeID = 0;//skybox
        return string.Format(ServerAddress.Resource(@"http://www.resources.example/client/resource/fsvs-skybox?catid={0}&page={1}&pagesize={2}&search={3}")
            , TypeID, page, pageSize, keywords);
    }
    private Vector2 childSize = new Vector2(134, 110);
}
