/*
 * Steps through a list of tutorial items, showing one at a time. Each ShowNext call hides the
 * previous item, shows the current one and hides both buttons, then starts a timer coroutine. When
 * the timer ends it advances the index and shows Next, or Play once the last item has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour {

    public GameObject[] items;
    public float bubttonEnableTime;
    public GameObject nextButton;
    public GameObject playButton;
    public int currentIndex;

    // Use this for initialization
    void Start () {
        ShowNext();
	}
	
	public void ShowNext()
    {
        // The coroutine is started by name, so it can only be stopped by name; this resets the
        // timer when Next is pressed again.
        StopCoroutine("EnableButton");
        nextButton.SetActive(false);
        playButton.SetActive(false);
        if (currentIndex > 0)
        {
            items[currentIndex - 1].SetActive(false);
        }

        items[currentIndex].SetActive(true);
        StartCoroutine("EnableButton");
    }

    public IEnumerator EnableButton()
    {
        float timeElapsed = 0f;
        while(timeElapsed < bubttonEnableTime)
        {
            // Unscaled time keeps the timer running when Time.timeScale is 0.
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        // The index advances only after the delay. Example: with 3 items, finishing the third
        // item's delay sets currentIndex to 3 and shows Play.
        currentIndex++;
        if (currentIndex < items.Length)
        {
            nextButton.SetActive(true);
            playButton.SetActive(false);
        }
        else
        {
            nextButton.SetActive(false);
            playButton.SetActive(true);
        }
    }
}
