/*
 * Defines the abstract contract for the in-game manager registered as the shared instance. It
 * covers level setup and restart, the per-frame update driven by a delta time, pause and resume,
 * character death and slowdown, and the reactions to collectibles and landscape changes. All
 * behaviour lives in subclasses.
 */
using UnityEngine;

public abstract class REIInGameManager : Singleton<REIInGameManager>
{
    [System.NonSerialized]
    public bool m_wasInit = false;

    public abstract void InitGameLevel();

    public abstract void PrepareGameLevel();

    public abstract void InitGameSceneResources();

    public abstract void RestartGameLevel();

    /// <summary>
    /// Returns a bool so callers can tell whether the kill attempt took effect.
    /// </summary>
    public abstract bool TryKillCharacter(Object killer, REIPlayableCharacter deadCharacter, int deathOrigin = -1);

    public abstract void ContinuousSlowDownPlayerBegin();

    public abstract void ContinuousSlowDownPlayerEnd();

    public abstract void OnPlayableCharacterDeath(REIPlayableCharacter deadCharacter, int deathOrigin = -1, int killerId = -1);

    public abstract void UpdateManager(float deltaTime);

    public abstract void OnCollectibleCollected(RECollectible collectible);

    public abstract void OnLandscapeChanged(RELandscapeInfo newLandscape);

    public abstract void OnCameraLandscapeChanged(RELandscapeInfo newLandscape);

    public abstract void OnPause(bool pauseMusic = true);

    public abstract void OnResume();

    public abstract float GetCurrentXForTutorials();

    public abstract bool MustBeInitialized();
}
