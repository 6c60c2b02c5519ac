/*
 * Drives one character model for both the demo run and the gallery. It applies a skin through the
 * factory center, resets its sounds and places itself; in the demo it also moves at a fixed speed
 * on each update. ResetObject detaches and hides it so its owner can reuse it, and the run and
 * spawn sound calls pass straight to the sounds component.
 */
using UnityEngine;
using UnityCustom.Localization;

public class ARDemoCharacter : MonoBehaviour
{
    public string m_name;
    [StringID]
    public int m_textId;

    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private RECharacterFX m_characterFX;
    [SerializeField]
    private RECharacterRenderers m_characterRenderers;
    [SerializeField]
    private ARPlayableCharacterSounds m_characterSounds;

    private float m_runningSpeed;
    public int m_characterID;
    [System.NonSerialized]
    public int m_characterCurrentSkin = -1;
        
    void OnDestroy()
    {
        m_animator = null;
        m_characterFX = null;
        m_characterSounds = null;
        m_characterRenderers = null;
    }

    public void Init(Vector3 spawnPosition, float runningSpeed)
    {
        // The demo always starts on skin 0, unlike the gallery path, which applies the skin it is
        // given.
        this.TryChangeSkin(0);
        m_characterSounds.Init(true);
        m_characterSounds.StopAllSounds();
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = spawnPosition;
        m_runningSpeed = runningSpeed;
        m_animator.enabled = true;
        m_characterFX.Init();
        m_characterFX.PlayAllFx();
    }

    public void InitForGallery(Vector3 localPosition, Transform parent, Vector3 localEulerAngles, int currentSkin)
    {
        // Unlike Init, this parents the character under the gallery transform and leaves the
        // running speed and FX untouched.
        this.TryChangeSkin(currentSkin);
        m_characterSounds.Init(true);
        m_characterSounds.StopAllSounds();
        transform.parent = parent;
        transform.localEulerAngles = localEulerAngles;
        transform.localPosition = localPosition;
        m_animator.enabled = true;
    }

    public void UpdateCharacter(float deltaTime)
    {
        // Translate uses local axes by default, so the character moves along its own right axis;
        // at speed 20 and deltaTime 0.05 that is 1 unit.
        transform.Translate(Vector3.right * m_runningSpeed * deltaTime);
    }

    public void ResetObject()
    {
        transform.parent = null;
        m_characterRenderers.Disable();
        m_animator.enabled = false;
        m_characterFX.StopAllFx();
    }

    public void PlayRunSound() { m_characterSounds.PlayRunSound(); }
    public void StopRunSound() { m_characterSounds.StopRunSound(); }
    public bool IsPlayingRunSound() { return m_characterSounds.IsPlayingRunSound(); }
    public void PlaySpawnSound() { m_characterSounds.PlaySpawnSound(); }

    public void TryChangeSkin(int skinId)
    {
        // The id is stored first, and then the factory center, cast to its AR type, sets this
        // character's materials for that skin.
        m_characterCurrentSkin = skinId;
        REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
        (resourcesManager.m_charactersFactoryCenter as ARPlayableCharacterFactoryCenter).SetMaterialsForDemo(this, m_characterCurrentSkin);
    }

    public RECharacterRenderers CharacterRenderers { get { return m_characterRenderers; } }
}
