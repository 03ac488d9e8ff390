/*
 * Draws a short-lived two-point line between two Living objects. Init places both endpoints and
 * starts the timer, then Update scrolls the material's texture and keeps the endpoints on the
 * targets until time runs out or either target becomes null.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrailElec : MonoBehaviour
{
    Material mat;
    LineRenderer ldRend;
    
    [SerializeField]
    float fSpeedScrolling = 10;
    [SerializeField]
    float duration = 0.5f;
    public float fTimer;

    private Vector2 offestTex;
    Living liv1;
    Living liv2;
    public void Init(Living _liv1, Living _liv2)
    {
        ldRend = GetComponent<LineRenderer>();
        mat = ldRend.material;
        liv1 = _liv1;
        liv2 = _liv2;
        ldRend.SetPosition(0, liv1.transform.position);
        ldRend.SetPosition(1, liv2.transform.position);
        fTimer = duration;
        gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        fTimer -= Time.deltaTime;

        if (fTimer <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
        else if (liv1 == null || liv2 == null)
        {
            fTimer = 0;
            gameObject.SetActive(false);
            return;
        }
        // The texture offset moves left at fSpeedScrolling per second and up at half that rate;
        // with the default 10, a 0.1 s frame shifts it by (-1, 0.5).
        offestTex += new Vector2(-fSpeedScrolling * Time.deltaTime, fSpeedScrolling * Time.deltaTime * 0.5f);

        mat.SetTextureOffset("_MainTex", offestTex);
        ldRend.SetPosition(0, liv1.transform.position);
        ldRend.SetPosition(1, liv2.transform.position);
    }
}
