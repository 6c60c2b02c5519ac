/*
 * Rating prompt panel whose buttons play the click sound and then hide it. Rating opens the Google
 * Play link a frame later, and both rating and refusing clear the player setting that asks for
 * this popup.
 */
using UnityEngine;
using System.Collections;

public class RERatingPanel : REPanel
{
    public enum RatingHideType
    {
        RATED,
        LATER,
        NO_RATING
    }

    [SerializeField]
    private string m_googlePlayLink;

    [SerializeField]
    private string m_amazonLink;

    /// <summary>
    /// LATER, the default, leaves that setting untouched, so the popup can be requested again.
    /// </summary>
    public void Hide(RatingHideType ratingHideType = RatingHideType.LATER, int hideType = 0)
    {
        if (ratingHideType == RatingHideType.NO_RATING || ratingHideType == RatingHideType.RATED)
        {
            Singleton<REPlayerSettingsManager>.Instance.SetMustDisplayRatingPopup(false);
        }

        base.Hide(hideType);
    }

    public void OnRateGameClicked()
    {
	    REUISoundsManager.Instance.PlayClickOkSound();
        StartCoroutine(OpenUrlCoroutine());
    }

    public IEnumerator OpenUrlCoroutine()
    {
        // wait for next frame to avoid ad lib
        yield return null;

        Application.OpenURL(m_googlePlayLink);

        Hide(RatingHideType.RATED);
    }

    public void OnRateLaterClicked()
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        Hide();
    }

    public void OnNoRateClicked()
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        Hide(RatingHideType.NO_RATING);
    }
}
