using UnityEngine;
using UnityEngine.UI;

public class LevelActivator : MonoBehaviour
{

    int maxLevel;
    public Button[] buttons;

    // Use this for initialization
    void Start()
    {
        maxLevel = PlayerPrefs.GetInt("MaxLevel");

        // From 16 up every button stays enabled. Otherwise buttons after maxLevel are locked:
        // maxLevel 3 leaves 0 to 3 open; a missing key reads 0.
        if (maxLevel < 16)
        {
            for (int i = maxLevel + 1; i < buttons.Length; i++)
            {
                buttons[i].interactable = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
