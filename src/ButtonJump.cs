using UnityEngine;

public class ButtonJump : MonoBehaviour {


    public Character leftPlayerLocal; 

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

    /// <summary>
    /// Sends a jump to one character. In multiplayer it finds the spawned slime for this client's
    /// side by its instance name. Otherwise it uses the character assigned in leftPlayerLocal.
    /// </summary>
    public void jump()
    {
        if (Rules.isMultiplayer)
        {
            // Rules.playerIsLeft picks which slime this client controls.
            if (Rules.playerIsLeft)
            {
                GameObject.Find("slime_left(Clone)").GetComponent<Character>().jump();
            }
            else
            {
                GameObject.Find("slime_right(Clone)").GetComponent<Character>().jump();
            }
        }
        else
        {
            leftPlayerLocal.jump();
        }
    }

}
