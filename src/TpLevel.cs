/*
 * On player contact, stores life and armor in static GameManager fields so they outlast the load,
 * then loads the scene "scene".
 */
using Obtavik;
using UnityEngine;

public class TpLevel : MonoBehaviour {

    public TpLevel()
    {
    }

    public void OnTriggerEnter(Collider other){
        if(other.tag == "Player"){
            GameManager.savedLife = GameManager.gm.GetPlayer().GetComponent<Player_Move>().life;
            GameManager.savedArmor = GameManager.gm.GetPlayer().GetComponent<Player_Move>().armor;
            UnityEngine.SceneManagement.SceneManager.LoadScene("scene");
        }
    }

    public void OnLevel() {
        NotificationCenter.Instance.PostNotification(this, "OnLevelUp");
    }
}
