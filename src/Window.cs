/*
 * Base behaviour for modal UI windows that stack above a shared background overlay. Init makes the
 * window the GUI's current visible window, remembers the window it covered, and raises the overlay
 * and then the window in the sibling order. closeWindow hands "current" back to that remembered
 * window, then either plays a close animation or deactivates at once. A newly opened window cannot
 * be closed normally until WindowOpened is called and CLOSE_DELAY seconds have passed.
 */
using UnityEngine;
using System.Collections;
using System;

public class Window : MonoBehaviour {

    /// <summary>
    /// The delay in seconds between WindowOpened and CanBeClosed turning true; it is static, so
    /// every window shares it.
    /// </summary>
    public static float CLOSE_DELAY = 0.2f;

    [HideInInspector]
    public bool CanBeClosed;

    [HideInInspector]
    public bool IsOpening;
    [HideInInspector]
    public bool IsClosing;

    /// <summary>
    /// This is the window that was current before this one opened, and it becomes current again on
    /// close; null means there was none.
    /// </summary>
    private GameObject _previousOverlayWindow;

    public bool CloseByEmptySpaceTap = true;
    public bool HasClosingAnimation = true;


    public virtual void Init(object payload, Action callback) {
        if ( GameManager.instance != null && GameManager.instance.GUI != null ) {

            GameManager.instance.GUI.HideAdvicePanel();
            if ( GameManager.instance.GUI.CurrentVisibleWindow != gameObject ) {
                
                IsOpening = true;
                CanBeClosed = false; //not set to true by setWindowClosingFlag, cause opening. delay before first input and closing.
            }
            // This is skipped when the window is already current, so re-initialising doesn't
            // record the window as its own predecessor.
            if( GameManager.instance.GUI.CurrentVisibleWindow != gameObject ) {
                _previousOverlayWindow = GameManager.instance.GUI.CurrentVisibleWindow;
            }

            // The overlay is raised before the window, so the window ends up directly above it.
            GameManager.instance.GUI.backgroundOverlay.transform.SetAsLastSibling();
            transform.SetAsLastSibling();

            GameManager.instance.GUI.CurrentVisibleWindow = gameObject;

            if ( GameManager.instance.GUI.TutorialPopup.activeSelf ) 
            {
                GameManager.instance.GUI.TutorialPopup.transform.SetAsLastSibling();
            }
        }
    }

    public virtual void closeWindow(bool immediately = false) 
    {
        // Passing immediately skips the opening guard, allowing a close during opening or the
        // delay.
        if ( !immediately && !CanBeClosed ) {
            return;
        }

        IsClosing = true;

        if ( GameManager.instance != null && GameManager.instance.GUI != null ) 
        {
            if ( _previousOverlayWindow != null ) {
                GameManager.instance.GUI.CurrentVisibleWindow = _previousOverlayWindow;
            } else {
                GameManager.instance.GUI.CurrentVisibleWindow = null;
            }
        }

        // In this branch DeactivateWindow is not called, so IsClosing stays true and the object
        // stays active until something else deactivates it.
        if(GetComponent<Animator>() && HasClosingAnimation)
        {
            GetComponent<Animator>().Play("WindowClose");
        }
        else
        {
            DeactivateWindow();
        }

        if ( GameManager.instance != null && GameManager.instance.TutorialEngine != null) {
            GameManager.instance.TutorialEngine.Process();
        }

        if (GameManager.instance != null && GameManager.instance.GUI != null) {
            GameManager.instance.GUI.UpdateIndicators();
        }
    }

    public virtual void emptySpaceTap() {
        if ( !CanBeClosed ) {
            return;
        }

        if ( CloseByEmptySpaceTap ) {
            closeWindow();
        }
    }

    public virtual void DeactivateWindow()
    {
        IsClosing = false;

        if (GameManager.instance != null && 
            GameManager.instance.GUI != null && 
            GameManager.instance.GUI.CurrentVisibleWindow != null) 
        {
            // The restored window is brought to the front before this one is hidden.
            GameManager.instance.GUI.CurrentVisibleWindow.transform.SetAsLastSibling();
        }

        if( GameManager.instance != null && 
            GameManager.instance.GUI != null && 
            GameManager.instance.GUI.CurrentVisibleWindow != null && 
            GameManager.instance.GUI.CurrentVisibleWindow.name == "Mine" ) 
        {
            GameManager.instance.GUI.safeAreaBottomPanel.transform.SetAsLastSibling();
        }

        gameObject.SetActive(false);

        if (GameManager.instance != null && GameManager.instance.GUI != null) {
            GameManager.instance.GUI.OnWindowClose(gameObject.name);
        }
    }

    public virtual void WindowOpened() {
        IsOpening = false;
        // CanBeClosed stays false until the delay ends, so earlier taps on empty space do nothing;
        // deactivating the object first stops the coroutine.
        StartCoroutine("setWindowClosingFlag");
    }

    IEnumerator setWindowClosingFlag() {
        yield return new WaitForSeconds(CLOSE_DELAY);
        CanBeClosed = true;
    }

}
