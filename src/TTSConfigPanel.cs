/*
 * Lets the user choose a text-to-speech service, speaker group and speaker, and builds task
 * configurations from that choice. Selection changes from the child controls set dirty flags, and
 * Update works them off: a service change refreshes usage and marks the group list dirty, the
 * group redraw's finished event picks the first group and marks the speaker list dirty, and the
 * speaker redraw picks the first speaker. Confirm, cancel and close hide the panel and report
 * through onPanelClosed whether the choice was confirmed.
 */
using TalbevikCor.Unity;
using System;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Role;
using Evravel.TTS.Data.Task;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TTSConfigPanel : MonoBehaviour {
    #region
    [SerializeField]
    TTSConfigSource Source;
    [SerializeField]
    TTSConfigSpeckerGroup Group;
    [SerializeField]
    TTSConfigSpeckerList List;
    [SerializeField]
    TTSConfigTougue Tougure;
    [SerializeField]
    TTSUsagePanel Usage;

    /// <summary>
    /// confirm button
    /// </summary>
    [SerializeField]
    Button comfirm;
    /// <summary>
    /// cancel button
    /// </summary>
    [SerializeField]
    Button cancel;
    [SerializeField]
    Button close;
    #endregion

    #region vars
    [Obsolete("using tts service instead", true)]
    TTSSource source;
    /// <summary>
    /// Current group and speaker; CreateConfig needs activedSpecker to be non-null.
    /// </summary>
    TTSSpeckerGroup activedGroup;
    TTSSpecker activedSpecker;


    bool isSourceDirty = false;
    /// <summary>
    /// Invoked with true after confirm and false after cancel or close, once the panel is hidden.
    /// </summary>
    [HideInInspector]
    public UnityBoolEvent onPanelClosed = new UnityBoolEvent();
    TTSService activedTTSService;

    #endregion

    #region unitys
    private void Start() {
        Source.onServiceChanged.AddListener(ttsServiceChanged);
        Group.onValueChanged.AddListener(ttsGroupChanged);
        Group.onDrawListFinished.AddListener(speekerGroupUpdateListFinished);
        List.onValueChanged.AddListener(ttsSpeckerChanged);
        Tougure.onValueChanged.AddListener(ttsTougueValueChanged);

        comfirm.onClick.AddListener(ComfirmButtonClick);
        cancel.onClick.AddListener(CancelButtonClick);
        close.onClick.AddListener(CancelButtonClick);
    }

    /// <summary>
    /// The checks run in this order, so the isGroupDirty set by clearSourceDirty is handled within
    /// the same Update.
    /// </summary>
    private void Update() {
        if (isSourceDirty) clearSourceDirty();
        if (isGroupDirty) clearGroupDirty();
        if (isRoleListDirty) clearRoleListDirty();
    }
    #endregion
    #region utils



    /// <summary>
    /// Combines the speaker id and active service with the volume and speech rate from the tone
    /// control and the default format from settings; with no speaker selected, activedSpecker.id
    /// throws, so callers can check hasActivedSpecker first.
    /// </summary>
    internal TTSTaskConfiguration CreateConfig(string text) {
        var format = Vision.MovieDirector.Editor.Setting.DefaultTTSConfigFormat;
        return EvravelTTSUtil.CreateTaskConfigutation(activedSpecker.id, text, activedTTSService, Tougure.Volume, format , Tougure.SpeechRate);
    }

    internal TTSSpecker GetRoleInf() => activedSpecker;
    #endregion
    #region event callback
    private void CancelButtonClick() {
        Closebutton();

        onPanelClosed.Invoke(false);

    }

    private void Closebutton() {
        gameObject.SetActive(false);
    }

    private void ComfirmButtonClick() {
        Closebutton();

        onPanelClosed.Invoke(true);
    }

    internal void OnCreateTTSHistory() {
        Usage.UpdatePurchaseInfo(activedTTSService);
    }
    #endregion

    #region rule
    bool isGroupDirty = false;
    bool isRoleListDirty = false;

    /// <summary>
    /// The first speaker is chosen only when Redraw returns true; otherwise the previous speaker
    /// stays active.
    /// </summary>
    private void clearRoleListDirty() {
        isRoleListDirty = false;
        if (List.Redraw(activedGroup))
            activedSpecker = List.CheckFirst();
    }

    private void clearGroupDirty() {
        isGroupDirty = false;
        Group.RedrawList(activedTTSService);
    }

    /// <summary>
    /// Runs when the group list finishes drawing: the first group becomes active and its speaker
    /// list is rebuilt on a later Update.
    /// </summary>
    private void speekerGroupUpdateListFinished() {
        isRoleListDirty = true;
        activedGroup = Group.CheckFirst();
    }

    /// <summary>
    /// Refreshes usage for the new service and passes the change on to the group list.
    /// </summary>
    private void clearSourceDirty() {
        isSourceDirty = false;
        Usage.UpdatePurchaseInfo(activedTTSService);

        isGroupDirty = true;
    }
    [Obsolete]
    internal TTSSource GetTTSSource() => source;
    internal TTSService GetActiveService() => activedTTSService;
    internal bool hasActivedSpecker() => activedSpecker != null;
    internal TTSSpecker GetActivedSpecker() => activedSpecker;
    #endregion
    #region roles

    #region instances
    [Obsolete]
    ResponseTTSSpeckerList aliRoles;
    [Obsolete]
    ResponseTTSSpeckerList bakerRoles;
    [Obsolete]
    private void fetchRoleList() {
        aliRoles = EvravelUtil.GetSpeckerList(TTSSource.alitts);
        bakerRoles = EvravelUtil.GetSpeckerList(TTSSource.baitts);
        source = TTSSource.alitts;
        isSourceDirty = true;
    }
    #endregion
    #region event callback
    private void ttsTougueValueChanged() {
        
    }

    /// <summary>
    /// A speaker picked directly replaces the one chosen by clearRoleListDirty.
    /// </summary>
    private void ttsSpeckerChanged(TTSSpecker arg0) {
        activedSpecker = arg0;
    }

    /// <summary>
    /// A user-chosen group stays selected; only the speaker list is rebuilt.
    /// </summary>
    private void ttsGroupChanged(TTSSpeckerGroup arg0) {
        activedGroup = arg0;
        setActiveGroupDirty();

        isRoleListDirty = true;
    }

    private void ttsServiceChanged(TTSService sser) {
        isSourceDirty = true;
        activedTTSService = sser;
        setSourceDirty();
    }

    [Obsolete]
    private void ttsSourceChanged(TTSSource arg0) {
        isSourceDirty = true;
        source = arg0;
        setSourceDirty();
    }
    #endregion

    private void setActiveGroupDirty() {
    }

    #endregion

    #region visual    

    private void setSourceDirty() {
    }
    #endregion
}
