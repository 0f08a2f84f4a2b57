using UnityEngine;
using UnityEngine.UI;

public class Border_Script : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Renames the object at startup, so anything that finds it by name must use "BDOverView"
		// and run after this Start.
		name = "BDOverView";
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
