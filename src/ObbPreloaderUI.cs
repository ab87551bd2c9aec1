/*
 * Starts an Android app whose content is split into an OBB expansion file, making sure that file
 * is on disk and readable before loading the scene named main. In the editor, on other platforms,
 * or when the build is not split, the scene loads straight away. Otherwise loaderState records
 * progress, and RefreshUi maps it to the visible panels and error text, so each state change is
 * followed by a RefreshUi call. The download button starts a fetch, a coroutine polls until the
 * main OBB appears, and ReadObbFromDisk opens it before loading the scene or showing the read
 * error.
 */
using System.Collections;
using System.Collections.Generic;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;
using UnityEngine.UI;

public class ObbPreloaderUI : MonoBehaviour {
    public enum LoaderState
    {
        NeedDownload,
        Downloading,
        ReadingFromDisk,
        LoadingMainScene,
        ErrorDownloading,
        ErrorContentNotAvailable,
        ErrorReadingFromDisk,
    }

    public bool loadMainSceneAsync;

    public GameObject panel_needDownload;
    public DALVERO.Core.UI.UIText text_downloading;
    public GameObject panel_error;
    public GameObject panel_progressAnimation;
    public DALVERO.Core.UI.UIText text_error;
    [RequireType( typeof( DALVERO.Core.LocalizedStringEntry ) )]
    public ManagedEntryRef loc_downloadError = default(ManagedEntryRef);
    [RequireType( typeof( DALVERO.Core.LocalizedStringEntry ) )]
    public ManagedEntryRef loc_errorReadingContentFromDisk = default(ManagedEntryRef);
    [RequireType( typeof( DALVERO.Core.LocalizedStringEntry ) )]
    public ManagedEntryRef loc_contentPathNotAvaliable = default(ManagedEntryRef);

    public Button button_download;
    public Button button_quit;

    private LoaderState loaderState;
    private GooglePlayDownloader.DownloadProgress downloadState = GooglePlayDownloader.DownloadProgress.STATE_IDLE;

	// Use this for initialization
	void Awake ()
	{
        LevelLogic.InitializeSystem();

        if( Application.isEditor )
        {
            LoadMainScene();
            return;
        }

        if( Application.platform != RuntimePlatform.Android )
        {
            Debug.LogError( "ObbPreloaderUI(): Google play OBB retrieval tried on non android platform: " + Application.platform +
                            "\nLoading main scene now." );
            LoadMainScene();
            return;
        }

        if( !DALVERO.Core.GeneratedBuildData.instance.androidData.isSplitToObb )
        {
            LoadMainScene();
            return;
        }

        loaderState = LoaderState.NeedDownload;
        // Earlier back-button handlers are cleared, so back only quits while this screen is up.
        AndroidBackButton.instance.ClearAll();
	    AndroidBackButton.instance.OnButtonDown += Application.Quit;

        string expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
        // The error state is shown, but Awake carries on below with the same path value.
        if (expansionFilePath == null)
        {
            Debug.LogError("ObbPreloaderUI(): Cannot find OBB file, external storage is not available.");
            loaderState = LoaderState.ErrorContentNotAvailable;
            RefreshUi( );
        }

        string mainObbPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
        string patchObbPath = GooglePlayDownloader.GetPatchOBBPath(expansionFilePath);
        // StartCoroutine runs ReadObbFromDisk up to its first yield immediately. This sets
        // loaderState to ReadingFromDisk before the RefreshUi call at the end of Awake, so an OBB
        // already on disk never shows the download panel.
        if (mainObbPath != null)
        {
            StartCoroutine(ReadObbFromDisk(mainObbPath));
        }

        // Manually add listeners to our buttons, and we also need a callback to start the system up.
        button_download.onClick.AddListener( () => StartDownload( expansionFilePath ) );
        button_quit.onClick.AddListener( Application.Quit );

        RefreshUi( );
	}

    void LoadMainScene()
    {
        // Async loading keeps this object running while the scene loads; sync loading blocks the
        // frame.
        if( loadMainSceneAsync )
        {
            StartCoroutine( LoadMainSceneAsync( ) );
        }
        else
        {
            LoadMainSceneSync( );
        }
    }

    IEnumerator LoadMainSceneAsync()
    {
        loaderState = LoaderState.LoadingMainScene;
        RefreshUi();

        // The loop yields a frame at a time until loading finishes, while the LoadingMainScene
        // state keeps the progress animation visible.
        AsyncOperation operation = Application.LoadLevelAsync( "main" );
        operation.allowSceneActivation = true;
        while( !operation.isDone )
        {
            yield return 0;
        }
    }

    void LoadMainSceneSync()
    {
        loaderState = LoaderState.LoadingMainScene;
        RefreshUi();
        Application.LoadLevel( "main" );
    }

    void RefreshUi()
    {
        // The loader state handles this instead of the callbacks.
        panel_needDownload.SetActive( loaderState == LoaderState.NeedDownload );
        text_downloading.gameObject.SetActive( loaderState == LoaderState.Downloading );
        // The three error states share one panel; the checks below choose which localized message
        // it shows.
        panel_error.SetActive( loaderState == LoaderState.ErrorDownloading ||
                                loaderState == LoaderState.ErrorContentNotAvailable ||
                                loaderState == LoaderState.ErrorReadingFromDisk );
        panel_progressAnimation.SetActive( loaderState == LoaderState.Downloading ||
                                        loaderState == LoaderState.ReadingFromDisk ||
                                        loaderState == LoaderState.LoadingMainScene );
        if( loaderState == LoaderState.Downloading )
        {
        }
        if( loaderState == LoaderState.ErrorDownloading )
        {
            text_error.SetLocalizedText( loc_downloadError );
        }
        if( loaderState == LoaderState.ErrorContentNotAvailable )
        {
            text_error.SetLocalizedText( loc_contentPathNotAvaliable );
        }
        if( loaderState == LoaderState.ErrorReadingFromDisk )
        {
            text_error.SetLocalizedText( loc_errorReadingContentFromDisk );
        }
    }

	// Update is called once per frame
	void Update ()
	{
        bool dirty = false;
        if( loaderState == LoaderState.Downloading )
        {
        }
        if (dirty)
        {
            RefreshUi();
        }
	}

    /// <summary>
    /// Called only by the download button, with the expansion path captured in Awake.
    /// </summary>
    void StartDownload( string expansionFilePath )
    {
        loaderState = LoaderState.Downloading;
        RefreshUi();

        GooglePlayDownloader.FetchOBB();
        // Polling begins right after the fetch request; WaitForDownload checks every half second
        // and only stops once GetMainOBBPath returns a path.
        StartCoroutine(WaitForDownload(expansionFilePath));
    }

    IEnumerator WaitForDownload( string expansionFilePath )
    {
        string mainObbPath = null;
        while (mainObbPath == null)
        {
            yield return new WaitForSeconds(0.5f);
            mainObbPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
        }

        StartCoroutine(ReadObbFromDisk(mainObbPath));
    }

    IEnumerator ReadObbFromDisk( string mainPath )
    {
        loaderState = LoaderState.ReadingFromDisk;
        RefreshUi();

        string uri = "file://" + mainPath;
        WWW www = WWW.LoadFromCacheOrDownload( uri, 0 );
        yield return www;

        // A read error leaves the app on the error panel with nothing retried, and back still
        // quits.
        if (www.error != null)
        {
            loaderState = LoaderState.ErrorReadingFromDisk;
            RefreshUi();
        }
        else
        {
            // The screen goes: back no longer quits.
            AndroidBackButton.instance.OnButtonDown -= Application.Quit;
            LoadMainScene();
        }
    }
}
