/*
 * Button handler that plays the click sound, then opens the Google Play link one frame later from
 * a coroutine.
 */
using UnityEngine;
using System.Collections;

public class REStoreLinkButton : MonoBehaviour
{
    [SerializeField]
    private string m_googlePlayLink;

    [SerializeField]
    private string m_amazonLink;

    public void OnButtonClick()
    {
        REUISoundsManager.Instance.PlayClickOkSound();

        // wait for next frame to avoid ad lib
        StartCoroutine(OpenUrlCoroutine());
    }

    public IEnumerator OpenUrlCoroutine()
    {
        yield return null;

        Application.OpenURL(m_googlePlayLink);
    }
}
