/*
 * Cross-fades from the sprite in Spritea to the UI group in Spriteb once per run of the
 * application. On the first load, FadeIn waits fadespeed seconds, shows Spriteb at zero alpha and
 * sets isFading. Update then lowers the sprite's alpha and raises the CanvasGroup alpha over
 * timeItTakesToFade seconds, and finally hides Spritea. Because firstLoad is static, later scene
 * loads skip the fade and show the end state at once.
 */
using UnityEngine;
using System.Collections;

public class AlphaFade : MonoBehaviour {

    public float timeItTakesToFade = 1f;
    bool isFading;

    public GameObject Spritea;
    public GameObject Spriteb;

    private float currentTime;
    /// <summary>
    /// Static, so it keeps its value across scene loads within one run. Only the first Start that
    /// sees it plays the fade.
    /// </summary>
    public static bool firstLoad = true;
    public float fadespeed = 4f;

    void Start()
    {
        if (firstLoad)
        {
            StartCoroutine(FadeIn());
            firstLoad = false;
        }
        else
        {
            this.Spritea.SetActive(false);
            this.Spriteb.SetActive(true);
        }
        
    }

    void Update()
    {
        if (isFading)
        {
            currentTime = currentTime + Time.deltaTime;
            if (currentTime <= timeItTakesToFade)
            {
                // Both alphas come from the same fraction of elapsed time. For example, with
                // timeItTakesToFade 1 and currentTime 0.25, the sprite gets 0.75 and the canvas
                // group gets 0.25.
                float structureAlpha = 1f - (currentTime / timeItTakesToFade);
                Color tempColor = Spritea.GetComponent<SpriteRenderer>().color;
                tempColor.a = structureAlpha;
                Spritea.GetComponent<SpriteRenderer>().color = tempColor;

                float mainAlpha = currentTime / timeItTakesToFade;
                Spriteb.GetComponent<CanvasGroup>().alpha = mainAlpha;
            }
            else
            {
                // The ramp stops on the last frame at or below timeItTakesToFade, so this branch
                // snaps both alphas to their exact end values. Clearing isFading here ends the
                // per-frame work.
                Color tempColor = Spritea.GetComponent<SpriteRenderer>().color;
                tempColor.a = 0f;
                Spritea.GetComponent<SpriteRenderer>().color = tempColor;

                Spriteb.GetComponent<CanvasGroup>().alpha = 1f;
                this.Spritea.SetActive(false);
                isFading = false;
            }
        }

    }

    IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(fadespeed); //wait "fadespeed" seconds
        isFading = true;
        // Alpha is zeroed right after activation, so Spriteb is drawn transparent until Update's
        // ramp raises it.
        Spriteb.SetActive(true);
        this.Spriteb.GetComponent<CanvasGroup>().alpha = 0f;
    }
}
