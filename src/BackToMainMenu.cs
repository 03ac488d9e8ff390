/*
 * Fades to the scene at build index zero over one second when the back button is clicked.
 */
using UnityEngine;
using Prime31.TransitionKit;

public class BackToMainMenu : MonoBehaviour
{


    public void OnClickBack()
    {
        FadeTransition fade = new FadeTransition();
        fade.nextScene = 0;  // name or index
        fade.duration = 1.0f;
        TransitionKit.instance.transitionWithDelegate(fade);
    }
}
