/*
 * Builds one toggle per TTS service fetched from the server and reports the chosen service through
 * onServiceChanged. Start hides both template toggles and starts a coroutine that requests the
 * service list, retrying every 5 seconds until a non-empty list arrives. Each clone of the aliyun
 * toggle gets a listener that raises the event with its own service when it is switched on. The
 * first clone is then switched on, so that a default service is announced.
 */
using Evravel.TTS.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TTSConfigSource : MonoBehaviour
{
    [Obsolete]
    internal UnityTTSSourceEvent onValueChanged = new UnityTTSSourceEvent();
    internal UnityTTSServiceEvent onServiceChanged = new UnityTTSServiceEvent();


    [SerializeField]
    private Toggle aliyun, baker;
    private TTSService[] serviceProviders;


    private void Start()
    {
        aliyun.gameObject.SetActive(false);
        baker.gameObject.SetActive(false);
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(loadTTSProviders());
    }

    IEnumerator loadTTSProviders()
    {
        var remote_service_list = EvravelUtil.GetTTSServices(null);
        var serive_providers = remote_service_list?.data;

        // A null response, null data and an empty array all take the retry branch, and the number
        // of retries is not limited.
        if (serive_providers != null && serive_providers.Length > 0)
        {
            this.serviceProviders = serive_providers;
            updateServiceProvidersAndRegisterEvent();
        }
        else
        {
            TalbevikDebug.LogEditor($"reload service in 5s", TalbevikDebugLogType.Normal_5);
            yield return new WaitForSeconds(5f);

            // Yielding the enumerator runs the next attempt as a nested coroutine, so each failed
            // attempt waits inside the previous one.
            yield return loadTTSProviders();
        }
    }

    void updateServiceProvidersAndRegisterEvent()
    {
        // Lays the cloned toggles out side by side under the template's parent; this runs once per
        // successful load.
        aliyun.transform.parent.gameObject.AddComponent<HorizontalLayoutGroup>();

        var preToggle = (Toggle)null;
        foreach (var item in serviceProviders)
        {
            var toggle = Instantiate(aliyun, aliyun.transform.parent);
            toggle.gameObject.SetActive(true);
            toggle.GetComponentInChildren<Text>().text = item.name;

            // Each lambda captures this iteration's code and service, so every toggle reports its
            // own provider.
            var code = item.code;
            var provider = item;
            toggle.onValueChanged.AddListener((val) =>
            {
                if (val)
                {
                    SetActiveProvider(code);
                    SetActiveProvider(provider);
                }

            });
            if (!preToggle)
            {
                preToggle = toggle;
            }
        }

        // Setting isOn fires the clone's listener if it was off, so onServiceChanged is raised
        // with the first service in the list.
        if (preToggle)
        {
            preToggle.isOn = true;
        }
    }


    void SetActiveProvider(TTSService provider)
    {
        onServiceChanged.Invoke(provider);
    }

    void SetActiveProvider(string code)
    {
    }



    [Obsolete]
    void tryEnableBaker(bool arg0)
    {
        if (arg0)
            onValueChanged?.Invoke(TTSSource.BakerYang);
    }

    [Obsolete]
    void tryEnableAliyun(bool arg0)
    {
        if (arg0)
            onValueChanged?.Invoke(TTSSource.Aliyun);
    }
}

[Obsolete]
class UnityTTSSourceEvent : UnityEngine.Events.UnityEvent<TTSSource>
{

}

class UnityTTSServiceEvent : UnityEngine.Events.UnityEvent<TTSService>
{

}
