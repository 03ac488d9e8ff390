/*
 * Drives a short headgear flash on the HUD. Each of two child images carries its own material, and
 * Trigger picks one, shows its child and hides the other. Update then raises that material's
 * _Progress from 0 to 1 over about one second. The player reference is fetched each frame until
 * the game manager has one, and Trigger needs it before it can switch materials.
 */
using UnityEngine;

public class HeadgearManager : MonoBehaviour {

    private Player_Move player;

    private Material chosenMat, shieldMat, lifeMat;

    private bool isTriggered;
    private float progress;


    #region Awake & Start
    void Start() {
        // Find the materials
        shieldMat = transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().material;
        lifeMat = transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().material;

        chosenMat = shieldMat;

        transform.GetChild(0).gameObject.SetActive(true);
        // Sets the shield material to the value Update treats as finished, so it shows its end
        // state until the first Trigger.
        chosenMat.SetFloat("_Progress", 1f);
    }

    void OnApplicationQuit() {
        // Writes fixed intensity and frequency values back into both materials when the
        // application quits.
        shieldMat.SetFloat("_LinearIntensity", 30f);
        shieldMat.SetFloat("_PowIntensity", 1f);

        lifeMat.SetFloat("_LinearIntensity", 30f);
        lifeMat.SetFloat("_PowIntensity", 3f);
        lifeMat.SetFloat("_Frequency", 20.25f);

    }
    #endregion

    #region  Update
    void Update() {
        // Find the player component
        if (player == null && Obtavik.GameManager.gm.GetPlayer() != null) {
            player = Obtavik.GameManager.gm.GetPlayer().GetComponent<Player_Move>();
        }

        if(isTriggered) {
            progress += Time.deltaTime;
            chosenMat.SetFloat("_Progress", progress);

            // Reaching 1 ends the effect and rewinds progress, so the next Trigger starts from 0.
            if(progress >= 1f) {
                progress = 0f;
                isTriggered = false;
            }
        }
    }
    #endregion

    #region   Triggers
    public void Trigger(bool hasShield = false) {
        isTriggered = true;

       // A trigger during a running effect restarts it from 0 instead of continuing.
       if (progress > 0f)
            progress = 0f;

        // Without a found player, only the timer restarts, and the previously chosen material
        // plays again.
        if (player != null) {
            if (hasShield) {
                chosenMat = shieldMat;
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
            } else {
                chosenMat = lifeMat;
                transform.GetChild(1).gameObject.SetActive(true);
                transform.GetChild(0).gameObject.SetActive(false);

                // Frequency rises as life falls, on a 0 to 100 scale: life 100 gives 0, and life
                // 40 gives (1 - 0.4) * 15 = 9.
                chosenMat.SetFloat("_Frequency", (1f - player.life / 100f) * 15f );
            }
        }
    }
    #endregion
}
