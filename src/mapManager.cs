/*
 * Runs a timed match: Start begins a gameTime countdown shown as mm:ss, and at zero a result
 * object is activated and SceneAlpha loads after ten real seconds. respawnCharacter counts a death
 * against the dying character's team and starts a coroutine that hides it, shows a 3-2-1 countdown
 * on that team's panel, then moves it to a random spawn point. The check methods cap the
 * sculpture, painting and bullet containers by destroying the earliest-added child. With tutorial
 * set, Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class mapManager : MonoBehaviour
{
    public GameObject paintingContainer;
    public GameObject sculptureContainer;
    public GameObject bulletContainer;

    public Text chronometer;

    public Vector3[] spawnPoints;

    /// <summary>
    /// killsP1 is raised when characterId 0 dies (respawnCharacter), so it counts that team's
    /// deaths.
    /// </summary>
    public int killsP1 = 0;
    public int killsP2 = 0;

    public float gameTime = 0f;
    private float timer = 0f;
    private float beginTime;
    private float timeElapsed = 0;
    private float timeMissing = 0;
    bool runChronometer = false;

    public GameObject firstWinner;
    public GameObject secondWinner;
    public GameObject tie;

    public GameObject p1;
    public GameObject p2;

    public Text t1;
    public Text t2;

    public bool tutorial = false;

    void Start()
    {
        timer = Time.time + gameTime;
        starTimer();
    }

    public void starTimer() {
        runChronometer = true;
        beginTime = Time.time;
    }

    void Update()
    {
        if(!tutorial) { 
        if (runChronometer) {
            timeElapsed = Time.time - beginTime;
            timeMissing = gameTime - timeElapsed;
            // Example: 125.4 seconds left rounds to 125, minutes 2 and seconds 5, shown as "02:05".
            int secondsLeft = (int)(timeMissing + 0.5f);
            int minutes = secondsLeft / 60;
            int seconds = secondsLeft % 60;
            // Comparing an int with 9.5 equals minutes <= 9, so single digits get a leading zero,
            // e.g. 2 minutes and 5 seconds show as "02:05".
            if (minutes < 9.5) {
                    chronometer.text = "0" + minutes + ":";
            } else {
                    chronometer.text = minutes + ":";
            }
            if(seconds < 9.5) {
                    chronometer.text += "0" + seconds;
            } else {
                    chronometer.text += seconds;
            }
        }
        
        // Checked after the display update in the same frame; runChronometer is cleared first, so
        // the result and waitEnd start only once.
        if (runChronometer && timeMissing <= 0) {
            runChronometer = false;
            // Fewer deaths wins: 3 deaths for team 0 against 5 for team 1 shows firstWinner, and
            // equal counts show tie.
            if(killsP1 < killsP2) {
                firstWinner.SetActive(true);
            } else if (killsP2 < killsP1) {
                secondWinner.SetActive(true);
            } else {
                tie.SetActive(true);
            }
            StartCoroutine("waitEnd");
        }
        
        }
    }
    
    public void respawnCharacter(GameObject character, int characterID) {
        if(characterID == 0) { killsP1 = killsP1 + 1; } else { killsP2 = killsP2 + 1; }
        StartCoroutine("waitDeath", character);
    }

    IEnumerator waitEnd() {
        // Real time, so the wait is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(10f);
        SceneManager.LoadScene("SceneAlpha");
    }

    IEnumerator waitDeath(GameObject character) {
        // The spawn point is picked before the countdown; integer Random.Range excludes the upper
        // bound.
        int rand = Random.Range(0, spawnPoints.Length);
        // The head is a separate object, so it is hidden and shown together with the body.
        character.GetComponent<PlayerMovement>().head.SetActive(false);
        character.SetActive(false);
        // The team comes from the head's PlayerActions: 0 uses the p1 and t1 panel, any other id
        // uses p2 and t2.
        if(character.GetComponent<PlayerMovement>().head.GetComponent<PlayerActions>().characterId == 0) {
            p1.SetActive(true);
            t1.text = "3";
            yield return new WaitForSecondsRealtime(1f);
            t1.text = "2";
            yield return new WaitForSecondsRealtime(1f);
            t1.text = "1";
            yield return new WaitForSecondsRealtime(1f);
            p1.SetActive(false);
        } else {
            p2.SetActive(true);
            t2.text = "3";
            yield return new WaitForSecondsRealtime(1f);
            t2.text = "2";
            yield return new WaitForSecondsRealtime(1f);
            t2.text = "1";
            yield return new WaitForSecondsRealtime(1f);
            p2.SetActive(false);
        }
        
        // Moves the character's parent to the spawn point, then puts body and head at fixed local
        // heights of 1.73 and 2.75.
        character.transform.parent.position = spawnPoints[rand];
        character.transform.localPosition = new Vector3(0, 1.73f, 0);
        character.GetComponent<PlayerMovement>().head.transform.localPosition = new Vector3(0, 2.75f, 0);
        character.GetComponent<PlayerMovement>().head.SetActive(true);
        // Reactivated only after repositioning, so the character reappears at the spawn point.
        character.SetActive(true);
        yield return null;
    }

    public void checkSculpture() {
        // Destroys one child per call, so with 6 sculptures one is removed; Destroy completes at
        // the end of the frame, so childCount still counts it until then.
        if (sculptureContainer.transform.childCount > 5){
            Destroy(sculptureContainer.transform.GetChild(0).gameObject);
        }
    }
    public void checkPaintings() {
        if (paintingContainer.transform.childCount > 50){
            Destroy(paintingContainer.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Called from Temp.shoot before the new bullet is spawned.
    /// </summary>
    public void checkBullets() {
        if (bulletContainer.transform.childCount > 20){
            Destroy(bulletContainer.transform.GetChild(0).gameObject);
        }
    }
}
