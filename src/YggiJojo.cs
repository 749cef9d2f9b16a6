/*
 * At start, replays the death trigger when the PlayerPrefs key Yggi is 1, a value
 * Schwurbelgenerator.Overload stores.
 */
using UnityEngine;

public class YggiJojo : MonoBehaviour {

	void Start()
    {
        if (PlayerPrefs.GetInt("Yggi") == 1)
        {
            GetComponent<Animator>().SetTrigger("death");
        }
    }

}
