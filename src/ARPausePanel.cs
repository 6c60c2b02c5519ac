/*
 * Keeps the pause panel's music and sound-effect mute buttons in step with the player settings.
 * Init loads the stored flags into the buttons and the mute callbacks write button changes back to
 * the settings. OnHide then pushes the final flags to the music and sound-mixing managers, so the
 * audio systems take up mute changes when the panel hides.
 */
using UnityEngine;

using UnityCustom;
using UnityCustom.Sounds;

public class ARPausePanel : REPausePanel
{
	public ARPausePanel() : base()
	{
	}

	public override void Init()
	{
		base.Init();

		ARPlayerSettingsManager playerSettingsManager = REPlayerSettingsManager.Instance as ARPlayerSettingsManager;

		// Button state 1 means muted and 0 unmuted, the same mapping the mute callbacks read back.
		m_muteMusicButton.SetState(
			playerSettingsManager.IsMusicMute() ? 1 : 0);
		m_muteSoundFxButton.SetState(
			playerSettingsManager.IsSoundFxMute() ? 1 : 0);
	}

	public override void OnMusicMute(int muteButtonState)
	{
		ARPlayerSettingsManager playerSettingsManager = REPlayerSettingsManager.Instance as ARPlayerSettingsManager;
		bool isMuted = (muteButtonState != 0);
		playerSettingsManager.SetMusicMute(isMuted);

		REUISoundsManager.Instance.PlayClickOkSound();
	}

	public override void OnFxSoundMute(int muteButtonState)
	{
		ARPlayerSettingsManager playerSettingsManager = REPlayerSettingsManager.Instance as ARPlayerSettingsManager;
		bool isMuted = (muteButtonState != 0);
		playerSettingsManager.SetSoundFxMute(isMuted);

		// The click sound plays only when effects are being turned back on.
		if (!isMuted) REUISoundsManager.Instance.PlayClickOkSound();
	}

	public override void OnVibrationButtonClick(int vibrationButtonState)
	{
		DebugLogTextArea.Instance.ToggleDisplay();
	}

	protected override void OnHide(int hideType, bool hideAtStart = false)
	{
		base.OnHide(hideType, hideAtStart);

		ARPlayerSettingsManager playerSettingsManager = REPlayerSettingsManager.Instance as ARPlayerSettingsManager;

		REMusicManager.Instance.OnMusicMute(playerSettingsManager.IsMusicMute());

		SoundMixingManager.Instance.OnSoundFxMute(playerSettingsManager.IsSoundFxMute());
	}
}
