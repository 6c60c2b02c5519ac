/*
 * Runs a demo scene of four characters running together and also loads single characters for the
 * gallery. Init turns on the game cameras, prepares resources, pools and the demo level builder,
 * then draws four distinct characters from a lazily filled pool and points the camera at the
 * first. UpdateManager advances the level builder from the camera position and moves each shown
 * character. Stop returns them to the pool, hides them and turns the cameras off. The demo and
 * gallery loaders share one pool array indexed by character ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ARGameDemoManager : Singleton<ARGameDemoManager>
{
    [SerializeField]
    private ARLevelBuilder m_levelBuilder;
    [SerializeField]
    private REGameCamera m_gameCamera;
    [SerializeField]
    private Vector3 m_startPosition;
    [SerializeField]
    private Vector2[] m_possibleOffsetsFromLeader;
    [SerializeField]
    private float m_runningSpeed = 20f;
    public float[] m_runSoundInterval;

    /// <summary>
    /// Holds one slot per demo character resource; each slot is filled on first request and kept
    /// across Init and Stop cycles.
    /// </summary>
    private ARDemoCharacter[] m_demoCharactersPool;
    private FixedSizeArray<ARDemoCharacter> m_displayedCharacters;
    /// <summary>
    /// IDs not yet drawn in the current Init, so the four draws never repeat a character.
    /// </summary>
    private List<int> m_availablesCharacters;
    private Transform m_cameraTransform;

    void OnDestroy()
    {
        m_levelBuilder = null;
        m_gameCamera = null;
        m_possibleOffsetsFromLeader = null;
        if (m_demoCharactersPool != null) {
            System.Array.Clear(m_demoCharactersPool, 0, m_demoCharactersPool.Length);
            m_demoCharactersPool = null;
        }

        if (m_displayedCharacters != null)
        {
            m_displayedCharacters.Clear();
            m_displayedCharacters = null;
        }
        m_availablesCharacters = null;
        m_cameraTransform = null;
        m_runSoundInterval = null;
        base.StopAllCoroutines();
    }

    public void Init()
    {
        // Takes the singleton slot only when it is empty, leaving any existing instance in place.
        if(s_instance == null) { s_instance = this; }
        Singleton<REGameCamera>.Instance.gameObject.SetActive(true);
        Singleton<REGameBackgroundCamera>.Instance.gameObject.SetActive(true);
        Singleton<REGameBackgroundCamera>.Instance.OnCameraAngleChanged();

        ARResourcesManager resourceManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        resourceManager.Init(false);

        ARPoolsManager poolManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;
        poolManager.InitPoolsForDemo();

        RELevelBlocksPoolsManager blocksPoolManager = Singleton<RELevelBlocksPoolsManager>.Instance;
        // Block pools are set up once and reused by later Init calls.
        if (!blocksPoolManager.IsInit())
        {
            blocksPoolManager.InitBlockPoolsManager();
        }

        if(m_levelBuilder == null) { m_levelBuilder = (Singleton<RELevelBuilder>.Instance as ARLevelBuilder); }
        m_levelBuilder.InitDemoLevelBuilder();

        // The pool is sized from the resource count on the first Init only; later calls keep the
        // loaded characters and just empty the displayed list.
        if(m_demoCharactersPool == null)
        {
            m_demoCharactersPool = new ARDemoCharacter[resourceManager.m_demoCharactersInfos.GetResourcesCount()];
            m_displayedCharacters = new FixedSizeArray<ARDemoCharacter>(m_demoCharactersPool.Length);
        } else {
            m_displayedCharacters.Clear();
        }

        if(m_availablesCharacters == null)
        {
            m_availablesCharacters = new List<int>();
        } else {
            m_availablesCharacters.Clear();
        }

        for (int i = 0; i < m_demoCharactersPool.Length; i++)
        {
            m_availablesCharacters.Add(i);
        }

        // Needs at least four available IDs and four entries in m_possibleOffsetsFromLeader, one
        // offset per character.
        int count = 4; //The demo consist of 4 characters walking together
        for (int i = 0; i < count; i++)
        {
            // The integer Random.Range excludes its upper bound, so the index stays in range; e.g.
            // with IDs [0..5], index 2 picks ID 2 and leaves [0,1,3,4,5].
            int randomIndex = Random.Range(0, m_availablesCharacters.Count);
            int demoCharacterIndex = m_availablesCharacters[randomIndex];
            m_availablesCharacters.RemoveAt(randomIndex);

            ARDemoCharacter demoCharacter = GetDemoCharacter(demoCharacterIndex);
            // The 2D offset maps x to x and y to z, so every character stays at the start height.
            Vector3 currentOffset = new Vector3(m_possibleOffsetsFromLeader[i].x, 0f, m_possibleOffsetsFromLeader[i].y);
            demoCharacter.Init(m_startPosition + currentOffset, m_runningSpeed);
            m_displayedCharacters.Add(demoCharacter);

        }

        if(m_cameraTransform == null) { m_cameraTransform = m_gameCamera.transform; }
        m_gameCamera.InitCamera(m_runningSpeed);
        // The camera follows the first character drawn.
        m_gameCamera.SetMainTarget(m_displayedCharacters[0].transform);
    }

    public void Stop()
    {
        int nbDemoChara = m_displayedCharacters.Count;
        for (int i = 0; i < nbDemoChara; i++)
        {
            // Writes each character back to the slot named by its m_characterID, which relies on
            // that ID matching the pool index it was loaded into.
            m_demoCharactersPool[m_displayedCharacters[i].m_characterID] = m_displayedCharacters[i];
            m_displayedCharacters[i].ResetObject();
        }
        m_displayedCharacters.Clear();

        Singleton<REGameCamera>.Instance.gameObject.SetActive(false);
        Singleton<REGameBackgroundCamera>.Instance.gameObject.SetActive(false);
    }

    public void UpdateManager(float deltaTime)
    {
        // Requires Init to have run, since Init sets m_cameraTransform; the level builder receives
        // the camera position from before this frame's character moves.
        m_levelBuilder.UpdateDemoLevelBuilder(m_cameraTransform.localPosition);
        int nbDemoChara = m_displayedCharacters.Count;
        for (int i = 0; i < nbDemoChara; i++)
        {
            m_displayedCharacters[i].UpdateCharacter(deltaTime);
        }
    }

    public ARDemoCharacter GetDemoCharacter(int characterID)
    {
        ARResourcesManager resourceManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        // Instantiates only on the first request; later calls return the cached component.
        if(m_demoCharactersPool[characterID] == null)
        {
            GameObject instance = resourceManager.m_demoCharactersInfos.GetInstance(characterID);
            m_demoCharactersPool[characterID] = instance.GetComponent<ARDemoCharacter>();
        }
        return m_demoCharactersPool[characterID];
    }

    public bool IsDemoCharacterLoaded(int characterID)
    {
        return m_demoCharactersPool[characterID] != null;
    }

    public void LoadCharacterForGallery(int characterID, ARGalleryPanel panel)
    {
        // Gallery loading takes the synchronous path.
        LoadCharacterSyncForGallery(characterID, panel);
    }

    IEnumerator LoadCharacterAsyncForGallery(int characterID, ARGalleryPanel panel)
    {
        // Waits two frames before starting the load, then, if a request exists, raises its
        // priority and yields until it finishes.
        yield return null;
        yield return null;
        ARResourcesManager resourceManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        resourceManager.LoadDemoCharacterAsync(characterID);
        AssetBundleRequest currentRequest = resourceManager.m_demoCharactersInfos.m_resourcesInfo[characterID].m_resourceRequest;
        if (currentRequest != null) {
            currentRequest.priority = 200;
            yield return currentRequest;
        }
        GameObject characterInstance = resourceManager.m_demoCharactersInfos.GetInstance(characterID);
        yield return null;
        m_demoCharactersPool[characterID] = characterInstance.GetComponent<ARDemoCharacter>();
        m_demoCharactersPool[characterID].ResetObject();
        yield return null;
        panel.OnCharacterLoaded(m_demoCharactersPool[characterID]);
    }

    public void LoadCharacterSyncForGallery(int characterID, ARGalleryPanel panel)
    {
        ARResourcesManager resourceManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        GameObject instance = resourceManager.m_demoCharactersInfos.GetInstance(characterID);
        // Replaces whatever the slot held with the new instance, then hides it with ResetObject
        // before the panel receives it.
        m_demoCharactersPool[characterID] = instance.GetComponent<ARDemoCharacter>();
        m_demoCharactersPool[characterID].ResetObject();
        panel.OnCharacterLoaded(m_demoCharactersPool[characterID]);
    }
}
