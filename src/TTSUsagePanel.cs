/*
 * Shows how much TTS credit the signed-in user has left and resizes the header and role list to
 * fit that text. Each refresh runs on enable or when a service is passed in. It fetches a token
 * and the usage figures on a worker thread, then pushes UpdateUnityGUI back through
 * CoroutineHelper.PushJob, so the Unity objects are updated from that job rather than from the
 * worker thread.
 */
using System;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Task;
using UnityEngine;
using UnityEngine.UI;
using Evravel;
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;
using System.Threading.Tasks;

public class TTSUsagePanel : RectMonoBehaviour
{
    [SerializeField] private Text infoText;
    [SerializeField] private Button purchase;
    [SerializeField] RectTransform roleContainer;
    [System.Obsolete] bool isBakerPanel;
    private TTSUsage queryInfo;

    /// <summary>
    /// Supplies the optional deduction line; it stays null until UpdatePurchaseInfo(TTSService) is
    /// called.
    /// </summary>
    private TTSService service;

    protected override void Start()
    {
        purchase.onClick.AddListener(purchaseBtnClicked);
    }

    private void purchaseBtnClicked()
    {
        VisionGlobalCanvas.OpenPurchaseTTSPanel();
    }

    protected override void OnEnable()
    {
        UpdateTTSUsagePanel();
    }

    public void UpdatePurchaseInfo(TTSService service)
    {
        this.service = service;
        UpdateTTSUsagePanel();
    }

    [System.Obsolete]
    public void UpdatePurchaseInfo(bool isBacker = false)
    {
        this.isBakerPanel = isBacker;
        UpdateTTSUsagePanel();
    }

    private void UpdateTTSUsagePanel()
    {
        

        TalbevikCor.Unity.CoroutineHelper.PushJob(()=> {
            Rect.TakeSnapshotWithTag("更新TTS面板");
        });
        
        Task.Run(() =>
        {
            try
            {
                var reqToken = EvravelUtil.GetToken(EvravelLoginWindow.SigninedUser.ID.ToString());
                var tk = reqToken.data;
                queryInfo = EvravelTTSUtil.QueryTTSUage(EvravelUtil.ComputeTimeTick_ms_Unix().ToString(), tk.token).data;
                TalbevikCor.Unity.CoroutineHelper.PushJob(UpdateUnityGUI);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        });
    }

    private void UpdateUnityGUI()
    {
        // Example: totalWord 1000 and usesWord 250 give a surplus of 750 and progress 0.75.
        float surplus = queryInfo.totalWord - queryInfo.usesWord;
        float progress = surplus / queryInfo.totalWord;

        UpdateUsageProgress(progress);

        string label = string.Format("剩余彩点 {0}/{1}", surplus, queryInfo.totalWord);

        // The header and role container share a fixed total of 368. A deduction line raises the
        // header to 64 and shrinks the container to 304.
        int headerHeight = 46;
        int roleContainerHeigth = 322;
        int sum = headerHeight + roleContainerHeigth;

        string deduction = service?.deduction;

        if (!string.IsNullOrEmpty(deduction))
        {
            label += "\n" + deduction;

            headerHeight = 64;
            roleContainerHeigth = sum - headerHeight;
        }

        var width = Rect.rect.width;
        Rect.sizeDelta = new Vector2(width, headerHeight);
        roleContainer.sizeDelta = new Vector2(width, roleContainerHeigth);
        infoText.text = label;


        // The label is assigned first so that preferredHeight reflects it, and this final sizing
        // overrides the fixed heights. For example, a preferred height of 40 gives a 70 header and
        // a 298 container.
        int padding = 30;          
        float context = infoText.preferredHeight + padding;


        Rect.sizeDelta = new Vector2(width, context);
        roleContainer.sizeDelta = new Vector2(width, sum - context);
    }

    private void UpdateUsageProgress(float process)
    {

    }
}
