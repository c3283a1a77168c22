/*
 * Fetches a remote asset list for a panel. On enable it builds a TelvarelAsset from AssetCode and
 * downloads categories, then fills the category dropdown with "全部" followed by every category
 * name. Submitting a keyword, changing category or calling Refresh rebuilds the query and
 * downloads it. On success the list is stored and onAssetsListLoaded fires; on a non-ok message
 * onError fires. State tracks the fetch as WaitResult, Error or Finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// Concrete subclasses let these generic events appear as serializable UnityEvents.
/// </summary>
public class UnityTelvarelResponseCallback<T> : UnityEvent<TelvarelResponseBase<T>> { }

public class UnityTelvarelResponseCallbackCategory : UnityTelvarelResponseCallback<CategoryData> { }

[AddComponentMenu("动画大师3D/资源面板筛选器")]
public class ResourcesPanelAssetsProvider  : MonoBehaviour
{
    public UnityStringEvent onError = new UnityStringEvent();
    public TelvarelFetchStep State { get; private set; }
    public UnityTelvarelResponseCallbackCategory onCategoryResponseRev = new UnityTelvarelResponseCallbackCategory();
    [SerializeField]
    [Tooltip("严格遵守内部的素材命名,否则无法加载配置")]
    private string AssetCode = "fsv.image";
    [SerializeField]
    VisionSearchField keyworkInputField;
    [SerializeField]
    Dropdown categoryDropdown;

    private TelvarelAsset remotr;
    private CategoryData category;
    private TelvarelAssetInfo[] itemList;

    public UnityEvent onAssetsListLoaded = new UnityEvent();

    public TelvarelAssetInfo[] ItemList { get { return itemList; } }

    void Start()
    {
        // Placeholder option until categories arrive.
        UpdateOptions("全部");

        this.keyworkInputField.Clear();
        categoryDropdown.onValueChanged.AddListener(categoryChanged);
        keyworkInputField.OnKeyWordChanged.AddListener(keyWordChanged);
        keyworkInputField.OnKeywordSubmit.AddListener(keywordSubmit);

    }

    internal void ClearKeyword()
    {
        this.keyworkInputField.Clear();
    }

    private void keywordSubmit(string arg0)
    {
        ReFetchList();
    }

    private void keyWordChanged(string arg0)
    {
    }

    private void categoryChanged(int index)
    {
        // A category change discards the keyword before refetching.
        this.keyworkInputField.Clear();
        ReFetchList();
    }

    public void Refresh()
    {
        ReFetchList();
    }

    private void ReFetchList()
    {
        State = TelvarelFetchStep.WaitResult;

        // The category is chosen by the dropdown's visible caption, not its index.
        string cname = categoryDropdown.captionText.text;
        string query = "";
        QueryInfo queryInfo = new QueryInfo();

        queryInfo.category = GetCategoryByName(cname);
        // Null covers "全部", any unknown name and categories not yet loaded; all of these then
        // query by keyword alone.
        if (queryInfo.category == null)
        {
            query = this.remotr.GetAssetsQueryAll(keyworkInputField.Keyword);
        }
        else
        {
            queryInfo.keyword = keyworkInputField.Keyword;
            query = this.remotr.GetAssetsQuery(queryInfo);
        }

        DownloadCenter.DownloadText(query, json =>
        {
            TelvarelQueryResponse response = LitJson.JsonMapper.ToObject<TelvarelQueryResponse>(json);
            // An empty msg counts as success; any text other than "ok", compared
            // case-insensitively, is an error.
            if (!string.IsNullOrEmpty(response.msg) && response.msg.ToLower() != "ok")
            {
                this.State = TelvarelFetchStep.Error;
                this.onError?.Invoke(response.msg);
                TalbevikDebug.LogError(response.msg);
                return;
            }
            this.itemList = response.data.list;
            // Listeners run while State is still WaitResult; it becomes Finished only after they
            // return.
            onAssetsListLoaded.Invoke();
            this.State = TelvarelFetchStep.Finished;
        });
    }

    private CategoryInfo GetCategoryByName(string param)
    {
        if (category != null)
        {
            foreach (var item in category.categories)
            {
                // Exact, case-sensitive match; the first category with that name wins.
                if (string.Equals(item.name, param))
                {
                    return item;
                }
            }
        }

        return null;
    }

    private void OnEnable()
    {
        // Each enable builds a new request object and downloads the categories again.
        this.remotr = new TelvarelAsset(TelvarelRequest.GetCode(AssetCode));

        TelvarelHelper.DownloadCategory(this.remotr, categoryDownloadFinished, 10);
    }

    private void categoryDownloadFinished(CategoryResponse response, string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            this.category = response.data;
            var categories = this.category.categories;
            int len = categories.Length;
            List<string> lst = new List<string>();

            // Keeps "全部" at index 0, so dropdown index i maps to categories[i - 1].
            lst.Add("全部");
            for (int i = 0; i < len; i++)
            {
                lst.Add(categories[i].name);
            }

            UpdateOptions(lst);
            onCategoryResponseRev?.Invoke(response);
        }
        else
        {
            onError.Invoke(error);
        }
    }

    private void UpdateOptions(List<string> options)
    {
        categoryDropdown.ClearOptions();
        categoryDropdown.AddOptions(options);
    }

    private void UpdateOptions(params string[] options)
    {
        UpdateOptions(new List<string>(options));
    }
}
