/*
 * Makes a tappable image act as a button that can be switched on and off: a TouchScript tap runs
 * the inspector-set callbacks only while the button is active, and setActive fades the image's
 * alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using TouchScript.Gestures;

public class FadeButton : MonoBehaviour
{
    [Range(0.0f,1.0f)]
    public float InactiveAlpha;

    public Button.ButtonClickedEvent OnTappedCallbacks;

    public bool StartActive;
    private bool QActive;

    // Use this for initialization
    void Start()
    {
        // setActive applies StartActive, so the image starts at the matching alpha.
        QActive = StartActive;
        GetComponent<TapGesture>().Tapped += (object sender, System.EventArgs e) => { tapped(); };
        setActive( QActive );
    }

    private void tapped()
    {
        if( ! QActive )
            return;
        if( null != OnTappedCallbacks )
            OnTappedCallbacks.Invoke();
    }

    public void setActive( bool qActive )
    { //Call this to set the buttons state
        QActive = qActive;
        GetComponent<Image>().CrossFadeAlpha( QActive ? 1.0f : InactiveAlpha, 0.5f, false );
    }
}
