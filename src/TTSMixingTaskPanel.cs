/*
 * Unity panel that relays log text to a logger while a task runs and, on error, offers retry and
 * cancel. Error stores the caller's callback and shows both buttons; either click hides the panel
 * and invokes it with true for retry, false for cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TTSMixingTaskPanel : MonoBehaviour
{
    [SerializeField]
    private Button retry;

    [SerializeField]
    private Button cancel;

    [SerializeField]
    private uguiTextLogger loger;

    /// <summary>
    /// Set only by Error; a later Error replaces it, and it is not cleared after a click.
    /// </summary>
    private Action<bool> callback;

    private void Start()
    {
        retry.onClick.AddListener(retryButtonClicked);
        cancel.onClick.AddListener(cancelButtonClicked);
    }

    private void cancelButtonClicked()
    {
        this.gameObject.SetActive(false);
        callback?.Invoke(false);
    }

    private void retryButtonClicked()
    {
        this.gameObject.SetActive(false);
        callback?.Invoke(true);
    }

    private void OnEnable()
    {
        retry.gameObject.SetActive( false );
        cancel.gameObject.SetActive( false );

        // Moving the panel last among its siblings makes it draw above them.
        this.transform.SetAsLastSibling();
    }

    public void SetActive( bool value )
    {
        this.gameObject.SetActive( value );
    }

    public void Log(string text)
    {
        loger.Log( text );
    }

    /// <summary>
    /// Buttons are hidden on enable and shown only here, so clicks come after the callback is
    /// stored.
    /// </summary>
    public void Error( string error, Action<bool> comfirm )
    {
        loger.LogError( error );
        callback = comfirm;
        setButtonVisible( true );
    }

    private void setButtonVisible( bool visible )
    {
        retry.gameObject.SetActive( visible );
        cancel.gameObject.SetActive( visible );
    }
}
