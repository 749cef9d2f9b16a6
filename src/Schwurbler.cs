/*
 * Holds only an integer ID, schwurblerID, on its game object.
 */
using UnityEngine;

public class Schwurbler : MonoBehaviour {

	public int schwurblerID;

}
