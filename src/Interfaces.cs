/*
 * Contracts shared across the program: progress reporting, playback, editing and hotkeys, cursor
 * control, pooling, file and font providers, and account access. Several compose others, such as
 * IEditor, which joins IHotkeyReceiver, IHotkeyHandler and IDisposable, and I3DAnimationClip and
 * INormalAnimate, which extend IPlayableObject with Seek, Prepare and QuitPlay.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Reports a title, a description and a progress value for a running download.
/// </summary>
public interface DownloadProgressDetailProvider
{
    string GetTitle();
    string GetDescription();
    float GetProgress();
}

public interface I3DAnimationClip : IPlayableObject
{
    AnimateInfoClip AnimateClip { get; set; }
    AnimateTransformAnimate Component { get; set; }
    void ReloadParameters();
}

public interface ICRPObject
{
    bool RedoDelete();
    bool UndoDelete();
}

public interface ICanvasLayerFactory
{
    ICanvasLayer GetCanvasLayer(string hint = "");
}

public interface ICharacterDateTypeFactory
{
    void Process(LitJson.JsonData table, VisionFileCharacter file);
}

public interface ICollectionExtra<T>
{
    void AddRange(IEnumerable<T> items);
    void InsertAt(int position, T item);
    bool RemoveAt(int position);
    T PeekAt(int position);
}

/// <summary>
/// Extends IDisposable, so whoever owns a collection releases it through Dispose.
/// </summary>
public interface IColorCollection : IDisposable
{
    int Count { get; }
    UnityEngine.Color[] GetColors();
    UnityEngine.Color GetColor(int index);
    bool AddColor(UnityEngine.Color color);
    bool AddColors(params UnityEngine.Color[] colors);
}

public interface ICondition
{
    bool isRich { get; }
}

public interface ICopyHandler
{
    void Copy(object obj);
}

public interface ICursorDescriptionDriver
{
    UnityEngine.Vector2Int Size { get; }
    void onGUI();
}

/// <summary>
/// Pairs with ICursorStateDriver: this one yields a CursorType, that one a CursorState, each with
/// its own name and in-control flag.
/// </summary>
public interface ICursorDriver
{
    string DriverName { get; }
    bool InControl { get; }
    CursorType GetCursor();
}

public interface ICursorStateDriver
{
    string StateDriverName { get; }
    bool StateInControl { get; }
    CursorState GetState();
}

public interface IDeleteHandler
{
    void Delete(object obj);
}

public interface IDeployTarget : ITransformTarget
{
    void Cancel();
}

/// <summary>
/// Internal, so only this assembly sees download details; OnFinished is settable so a caller can
/// attach a completion action.
/// </summary>
internal interface IDownloadTaskDetail
{
    string url { get; }
    DownloadTaskState State { get; }
    float progress { get; }
    bool isDone { get; }
    Action OnFinished { get; set; }
}

public interface IDragDropObject
{
    void OnDrop(bool hashit, UnityEngine.RaycastHit hitinfo);
}

public interface IEditable
{
    void OnCopy();
    void OnCut();
    void OnPaste();
    void OnDuplicate();
    void OnDelete();
    void OnCreate();
    void OnSelect();
    void OnDeSelect();
}

/// <summary>
/// Any implementer must also supply every IHotkeyReceiver and IHotkeyHandler member and Dispose.
/// </summary>
public interface IEditor : IHotkeyReceiver, IDisposable, IHotkeyHandler
{
    bool isActived { get; }
    int EditorIndex { get; set; }
    string EditorName { get; }
    void Run();
    void SetActive();
    void SetDeactive();
}

/// <summary>
/// A factory returns an IFileHandler from untyped parameters; the handler answers CanHandle for a
/// file name, and Generate builds a VisionFile from it.
/// </summary>
public interface IFileHandleFactory
{
    IFileHandler GetHandler(params object[] parms);
}

public interface IFileHandler
{
    bool CanHandle(string fileName);
    Vision.MovieDirector.VisionFile Generate(string fileName);
}

public interface IFontDetailsProvider
{
    bool isFontCN_Support();
    string GetFontName();
    string GetFontDisplayName();
    TMPro.TMP_FontAsset GetFont();
    UnityEngine.Texture GetPreviewImage();
}

public interface IFontSorceInfoProvider
{
    UnityEngine.Font GetFont();
}

public interface ITalbevikPresetPropertyHandler
{
    Type typeHandled { get; }
    UnityEngine.TalbevikPresetProperty CreateProperty(object input);
}

public interface IHotkeyHandler
{
    bool Delete();
    bool Copy();
    bool Paste();
}

/// <summary>
/// Down, hold and up each have an overload for a raw KeyCode and one for a Hotkey; the two Interest
/// lists name which of each the receiver wants.
/// </summary>
public interface IHotkeyReceiver
{
    List<Hotkey> InterestHotkey { get; }
    List<UnityEngine.KeyCode> InterestKeyCode { get; }
    void ReceiveDown(UnityEngine.KeyCode key);
    void ReceiveDown(Hotkey key);
    void ReceiveHold(UnityEngine.KeyCode key);
    void ReceiveHold(Hotkey key);
    void ReceiveUp(UnityEngine.KeyCode key);
    void ReceiveUp(Hotkey key);
}

/// <summary>
/// Tracks a data list and the DataBinder items now shown; POP and PUSH take and give back binders,
/// while Visible and getChildSize answer per data index.
/// </summary>
public interface IINFSParent<T>
{
    UnityEngine.Vector2 childSize { get; set; }
    List<T> DataCollection { get; set; }
    List<DataBinder<T>> AlreadyDisplay { get; }
    UnityEngine.Vector2 getChildSize(int dataIndex);
    bool Visible(int dataIndex);
    DataBinder<T> POP();
    void PUSH(DataBinder<T> go);
}

public interface IInteractable
{
    bool Interactable { get; set; }
    void SetInteractable(bool val);
}

internal interface ILogger
{
    void AppendLog(UnityEngine.LogType type, string message, string stackTrace);
}

public interface IMenuDataProvider
{
    IEnumerable<popupmenudata> GetMenu();
}

/// <summary>
/// passwd is write-only. Login and Register report through a callback taking an int and a string,
/// with overloads taking the email and password directly. GetType here returns a string, and calls
/// made through this interface reach it rather than object.GetType.
/// </summary>
public interface IEvravelAccount
{
    string Email { get; set; }
    string passwd { set; }
    void Login(Action<int, string> onloginResponse);
    void Login(Action<int, string> onloginResponse, string email, string passwd);
    void Logout();
    void Register(Action<int, string> onregisterResponse);
    void Register(Action<int, string> onregisterResponse, string email, string passwd);
    string GetState();
    string GetType();
    AccountState GetAccountState();
    AccountType GetAccountType();
    string GetEmailAddr();
}

public interface IEvravelAssetPanelCustomViewRect
{
    void RestoreViewRect();
}

internal interface INormalAnimate : IPlayableObject
{
    void flow();
}

public interface IObjectPreviewTextureProvider
{
    UnityEngine.Texture GetDragDropPreviewTexture();
}

public interface IObjectsPlayer<T>
{
    void PlayOneShot(T obj);
}

public interface IPanelItem : ISizeExistObject2D
{
    int HierarchyIndex { get; }
    int VirtualPanelPosition { get; }
    void SetPosition(int x, int y);
}

public interface IPlayableObject
{
    void Seek(float time);
    void Prepare();
    void QuitPlay();
}

public interface IPoolObject
{
    void OnFetch();
    void OnReturn();
}
