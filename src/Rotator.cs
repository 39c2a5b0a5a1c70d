using UnityEngine;
using UnityEngine.UI;

public class Rotator : MonoBehaviour 
{
	public float speed = 1.0f;
    public bool right = true;
    public bool back;

    // Use this for initialization
    void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
        // Speed is per frame, not per second; with both flags set, both rotations apply.
        if (right == true)
        {
            transform.Rotate(Vector2.right * speed);
        }
        if (back == true)
        {
            transform.Rotate(-Vector3.back * speed);
        }
    }
}
