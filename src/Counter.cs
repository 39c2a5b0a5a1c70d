/*
 * Shows each object in numbers in turn for delatNext seconds, after initialDelay and a sound. At
 * the end it either loads the named scene or, as a game counter, sets Rules.isGameStarted, enables
 * the ball and disables itself. The goNext flag lets Update start only one display step at a time.
 */
using UnityEngine;
using System.Collections;

public class Counter : MonoBehaviour {

    public GameObject[] numbers;
    public float initialDelay = 2;
    public float delatNext = 1;

    int index, max;
    bool goNext = true;
    public bool isGameCounter = false;
    public GameObject ball;
    
    // Use this for initialization
    void Start()
    {
        max = numbers.Length;
        // The coroutine clears goNext before the first Update, so nothing is shown until the delay
        // has passed.
        StartCoroutine(initialDelayExecutor());
    }

    // Update is called once per frame
    void Update()
    {
        if (goNext)
        {
            // index is incremented right after the step starts, so the coroutine's index < max
            // check tests the next entry. With 3 numbers, after numbers[2] index is 3, which
            // equals max, and the sequence ends.
            StartCoroutine(activateAnDeactivate(numbers[index]));
            index++;
        }
    }

    IEnumerator activateAnDeactivate(GameObject number)
    {
        number.SetActive(true);
        goNext = false;
        yield return new WaitForSeconds(delatNext);
        number.SetActive(false);

        if (index < max)
        {
            goNext = true;
        }else if(!isGameCounter){
            Application.LoadLevel("TestScenario1");
        }else if (isGameCounter)
        {
            Rules.isGameStarted = true;
            ball.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    IEnumerator initialDelayExecutor()
    {
        goNext = false;
        yield return new WaitForSeconds(initialDelay);
        GetComponent<AudioSource>().Play();
        goNext = true;
    }
}
