/*
 * Network error popup with retry and close callbacks, optionally tied to a parent object. Show
 * stores the callbacks when showing and clears them when hiding. Either button runs its callback
 * and then hides the popup. Update hides the popup as soon as the given parent is no longer active
 * in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINetworkErrorPopup : MonoBehaviour
{
	public System.Action onRetry;
	public System.Action onClose;
    private GameObject m_Parent;

    void Update()
    {
        if(m_Parent != null && !m_Parent.activeInHierarchy)
        {
            Show(false, null);
        }
    }

    public void Show(bool show, GameObject parent, System.Action retry = null, System.Action close = null)
    {
        // The parent is replaced even when hiding; passing null turns off the check in Update.
        m_Parent = parent;
        if (show)
        {
        	this.onRetry = retry;
        	this.onClose = close;
        }
        else
        {
        	this.onRetry = null;
        	this.onClose = null;
        }

        this.gameObject.SetActive(show);
    }

    public void OnClickRetryButton()
    {
        if (this.onRetry != null)
            onRetry();

        this.Show(false, null);
    }

    public void OnClickCloseButton()
    {
        if (this.onClose != null)
            onClose();

        this.Show(false, null);
    }
}
