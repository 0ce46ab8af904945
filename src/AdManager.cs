/*
 * Pauses game time while an ad is on screen, and offers a coroutine that shows the "StartGame" ad
 * once it becomes ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        if (Advertisement.isShowing)
        {
            Time.timeScale = 0f;
        }else{
            Time.timeScale = 1f;
        }
    }

    public IEnumerator ShowAd()
    {
        float time = 0;
        Debug.Log(Advertisement.IsReady());
        // Polls once per frame and gives up after 5 seconds of scaled time.
        while (!Advertisement.IsReady("StartGame") && time < 5f)
        {
            time += Time.deltaTime;
            yield return null;
        }
        if(Advertisement.IsReady("StartGame")){
            Advertisement.Show("StartGame");
        }
    }
}
