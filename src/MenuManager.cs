/*
 * Drives the main menu. Start clears the level index and saved armor and life held on GameManager,
 * and destroys any player object kept from a previous run. Play clears passives and fades to scene
 * index 1 over half a second.
 */
using UnityEngine;
using Prime31.TransitionKit;

public class MenuManager : MonoBehaviour
{

    [SerializeField]
    private GameObject  mainMenu;
    
    public void Menu_OnClickPlay()
    {
        var fadeTransition = new FadeTransition ();
        fadeTransition.nextScene = 1;
        fadeTransition.duration = .5f;
        //  Master passif reset
        PassifDelegateContainer.ClearOnNewGame();

        TransitionKit.instance.transitionWithDelegate( fadeTransition );

    }

    // Use this for initialization
    void Start()
    {
        Obtavik.GameManager.levelIndex = 0;
        Obtavik.GameManager.savedArmor = 0;
        Obtavik.GameManager.savedLife = 0;

        // The player is destroyed and then nulled so a later run does not reuse a destroyed
        // reference.
        if(Obtavik.GameManager.player != null)
        {
            Destroy(Obtavik.GameManager.player);
            Obtavik.GameManager.player = null;
        }
    }


    public void Menu_OnClickExit()
    {
        Application.Quit();
    }


}
