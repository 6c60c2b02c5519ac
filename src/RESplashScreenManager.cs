/*
 * Splash-screen bootstrapper. Start waits a frame, keeps itself and its fading canvas alive across
 * scene loads, and instantiates the global manager prefab from Resources. It waits for the start
 * asset bundles when any exist, then initializes the resource, ad and social managers. Menu
 * loading begins once a scene manager instance appears; when it finishes, the splash canvas fades
 * out and the listed objects and this one are destroyed.
 */
using UnityEngine;
using UnityCustom;
using UnityCustom.Ads;
using UnityCustom.Social;
using System.Collections;

public class RESplashScreenManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_objectsToDestroy;

    [SerializeField]
    private SplashScreenCanvas m_canvas;

    [SerializeField]
    [Header("Canavas fade")]
    private CanvasGroup m_canvasGroup;

    [SerializeField]
    private string m_globalManagerPath = "Global/GlobalManager";

    [SerializeField]
    private float m_fadeStartDelay = 0.5f;

    [SerializeField]
    private float m_fadeSpeed = 1.0f;

    #region MonoBehaviour

    private void OnDestroy()
    {
        if (m_objectsToDestroy != null)
        {
            System.Array.Clear(m_objectsToDestroy, 0, m_objectsToDestroy.Length);
            m_objectsToDestroy = null;
        }

        m_canvas = null;
        m_canvasGroup = null;
    }

    void Awake()
    {
        if (m_canvas != null)
        {
            m_canvas.Init();
        }
    }

    IEnumerator Start()
    {
        yield return null;

        // Keep splashscreen object and canvasGroup alive
        DontDestroyOnLoad(gameObject);
        // The canvas group must also outlive the splash scene, because FadeCanvas runs after the
        // menu has loaded.
        DontDestroyOnLoad(m_canvasGroup.gameObject);

        // Create game manager
        GameObject gameManagerResource = Resources.Load<GameObject>(m_globalManagerPath);
        if (gameManagerResource != null)
        {
            Instantiate(gameManagerResource);
        }
        REGameManager.Instance.enabled = false;

        yield return null;

        //  Wait for asset bundles initialized by AssetBundlesManager
        yield return null;
        AssetBundlesManager assetBundleManager = AssetBundlesManager.Instance;
        // Bundle loading is skipped entirely when no manager exists or when it reports zero
        // bundles.
        if (assetBundleManager != null && assetBundleManager.GetAssetBundlesCnt() > 0)
        {
            yield return StartCoroutine(assetBundleManager.Init());
            while (!assetBundleManager.AreStartBundlesLoaded())
            {
                yield return null;
            }
        }

        // init main RE managers
        REResourcesManager.Instance.Init(false);

        yield return new WaitForSeconds(0.1f);

        // init extra managers
        AdsManager.Instance.Init();
        SocialNetworksManager socialNetworksManager = SocialNetworksManager.Instance;
        socialNetworksManager.Init();
        if (socialNetworksManager.IsUsingGooglePlayServices())
        {
            socialNetworksManager.LoginToGooglePlayServices(null);
            // A null callback leaves a loaded save to the social manager's default handler, which
            // offers the restart that shows it in the menu.
            socialNetworksManager.TryOpenGoogleCloudSave(null);
        }

        // load menu scene
        StartCoroutine(OnMenuSceneReadyForLoading());
    }
    #endregion
    #region Init


    private void OnGoogleCloudSaveLoaded(bool success, bool hasLocalSavesBeenWritten)
    {
    }


    /// <summary>
    /// Started from Start rather than awaited, so Start ends as soon as this coroutine begins.
    /// </summary>
    private IEnumerator OnMenuSceneReadyForLoading()
    {
        // wait until scene manager is initialized
        var sceneManager = REScenesManager.Instance;
        // Polls each frame, so if no scene manager ever appears, this coroutine keeps waiting.
        while (sceneManager == null)
        {
            yield return null;
            sceneManager = REScenesManager.Instance;
        }

        // launch menu loading
        yield return StartCoroutine(sceneManager.LoadMenuFromSplashScreenRoutine());

        OnMenuLevelLoaded();
        // Runs right after the fade is started, since OnMenuLevelLoaded only launches the
        // coroutine and returns.
        REGameManager.Instance.OnLevelWasLoaded(sceneManager.MenuSceneIdx);
    }

    private void OnMenuLevelLoaded()
    {
        // start alpha fading
        StartCoroutine(FadeCanvas());
    }

    ////////////////////////////////////
    /// Alpha fading
    /// 
    private IEnumerator FadeCanvas()
    {
        // wait while user can contemplate logo and credits
        float startFadeTime = Time.time;
        // The delay is measured in scaled game time.
        while (Time.time - startFadeTime < m_fadeStartDelay)
        {
            yield return null;
        }

        float alpha = 1.0f;
        
        // Alpha drops by m_fadeSpeed per second: a speed of 1 fades in about one second and 2 in
        // half that; a speed of zero or less never ends the loop.
        while (alpha > 0.0f)
        {
            yield return null;

            alpha -= m_fadeSpeed * Time.deltaTime;

            m_canvasGroup.alpha = alpha;
        }

        // delete everything
        int size = m_objectsToDestroy.Length;
        // Walks the array backwards, destroying the last listed object first.
        for (int i = size - 1; i > -1; --i)
        {
            Destroy(m_objectsToDestroy[i]);
        }

        // delete splashscreen object
        Destroy(gameObject);
    }
    #endregion
}
