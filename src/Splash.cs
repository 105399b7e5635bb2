/*
 * Plays a timed splash on a UI image. It waits one second, fades the image's alpha in, holds for
 * the set number of seconds, fades out, waits another second, then loads the 80sSalesManSimulator
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class splash : MonoBehaviour
{
    public bool trans;
    public Image ui;
    public float seconds;

	void Start ()
    {
        StartCoroutine(ISplashScreen());
	}

    // Update is called once per frame
    void Update ()
    {
		
	}

    public IEnumerator ISplashScreen()
    {
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(FadeIn());
        yield return new WaitForSeconds(seconds);
        yield return StartCoroutine(FadeOut());
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("80sSalesManSimulator");
    }

    public  IEnumerator FadeIn()
    {
        // Alpha grows by each frame's delta time, so the fade lasts about one second at any frame
        // rate. The loop exits before drawing alpha 1, so the last value drawn stays just below
        // it.
        for (float alpha = 0;  alpha < 1;)
        {
            ui.color = new Color(ui.color.r, ui.color.g, ui.color.b, alpha);
            yield return null;
            alpha += Time.deltaTime;
        }
    }
    public IEnumerator FadeOut()
    {
        for (float alpha = 1; alpha > 0;)
        {
            ui.color = new Color(ui.color.r, ui.color.g, ui.color.b, alpha);
            yield return null;
            alpha -= Time.deltaTime;
        }
    }
}
