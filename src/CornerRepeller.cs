/*
 * Pushes layer 9 objects that linger in this trigger. Each entry restarts a waitTime countdown.
 * When it ends, if the object still touches this collider, a force is applied and the countdown
 * starts again, repeating while contact lasts.
 */
using UnityEngine;
using System.Collections;

public class CornerRepeller : MonoBehaviour
{

    public bool toRight = false;
    private int direction;

    public float forceX = 50;
    public float forceY = 50;
    public float waitTime = 2;

    // Use this for initialization
    void Start()
    {
        if (toRight)
        {
            // direction signs only the horizontal force; the vertical push is always upward.
            direction = 1;
        }
        else
        {
            direction = -1;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 9)
        {
            // Each entry of a layer 9 object restarts the one countdown.
            StopAllCoroutines();
            StartCoroutine(startRepelCountdown(other));
        }
    }

    IEnumerator startRepelCountdown(Collider2D other)
    {
        yield return new WaitForSeconds(waitTime);
        
        if (other.IsTouching(GetComponent<Collider2D>()))
        {
            Debug.Log("Repel");
            // Forces are divided by 10. For example, forceX 50, forceY 50 and direction -1 give
            // (-5, 5).
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX * direction / 10.0f, forceY / 10.0f));
            StartCoroutine(startRepelCountdown(other));
        }
    }
}
