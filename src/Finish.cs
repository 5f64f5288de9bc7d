/*
 * Runs a finish countdown while a "box" collider stays in this trigger and play is active, showing
 * 3, 2, 1, 0 one second apart on the count text. Any collider leaving the trigger cancels the
 * countdown and resets it. When the count passes zero, the level is marked finished, the shared
 * Massive flags pause play, the shadow and clear-level panels appear, and ShowAd runs one second
 * later. The static isRun flag keeps a second countdown from starting while one runs.
 */
using DraroTra;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class Finish : MonoBehaviour
{
    public Text count;
    public GameObject clearLevel;
    public GameObject shadow;
    public static bool isRun = false;
    IEnumerator coroutine;
    private int countTime = 3;
    public static bool finished;
    private static int levelCounter;
    private static int adCounter;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "box" && isRun == false && Massive.isPlaying == true)
        {
            // Raises the box's gravity scale while the countdown runs.
            other.GetComponent<Rigidbody2D>().gravityScale = 20;
            count.gameObject.SetActive(true);
            coroutine = Countdown(1f);
            StartCoroutine(coroutine);
            isRun = true;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        count.gameObject.SetActive(false);
        countTime = 3;
        isRun = false;
        // Stops the Countdown coroutine but does not cancel a pending ShowAd Invoke.
        StopAllCoroutines();
    }

    IEnumerator Countdown(float time)
    {
        countTime = 3;
        while (countTime != -5)
        {
            count.text = countTime.ToString();
            count.GetComponent<Animation>().Play("countdown");
            countTime--;
            // Trace: shows 3 then 2, shows 2 then 1, shows 1 then 0, shows 0 then -1, which ends
            // the level.
            if (countTime < 0)
            {
                isRun = false;
                finished = true;
                Massive.isPlaying = false;
                Massive.isPause = true;
                shadow.SetActive(true);
                shadow.GetComponent<Animation>().Play("shadowOn");
                count.gameObject.SetActive(false);
                clearLevel.SetActive(true);
                clearLevel.GetComponent<enablingSizeAnim>().Enable();
                Invoke("ShowAd", 1f);
                yield break;
            }
            yield return new WaitForSeconds(time);
        }
    }

    void ShowAd()
    {
        levelCounter++;
        print("dev:levelCounter=" + levelCounter);
        // Every third finished level shows an ad, alternating by adCounter: level 3 shows a video,
        // level 6 an interstitial, level 9 a video.
        if (levelCounter % 3 == 0)
        {
            adCounter++;
            if (adCounter % 2 == 0)
            {
                Chartboost.showInterstitial();
            }
            else
                Chartboost.showVideoInterAd();
        }
    }
}
