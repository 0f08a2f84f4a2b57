/*
 * Pans the camera along X and Z while the mouse is in a thin band at a screen edge. It also
 * toggles a top-down tactic view in which the scroll wheel raises or lowers the camera. ShiftX and
 * ShiftZ each store one axis and rebuild the shared shift vector, which Update applies every
 * frame.
 */
using UnityEngine;

public class Camera_Shift : MonoBehaviour {

	Vector3 shift;
	float speed=5;
	float shiftx,shiftz;
	bool TVE;
	Vector3 oldpos;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Screen.width/100 is integer division, so at 1920 pixels the edge band is 19 pixels wide.
		if(Input.mousePosition.x < Screen.width/100)
			ShiftX(-speed);
		else if(Input.mousePosition.x > Screen.width - Screen.width/100)
			ShiftX(speed);
		else
			ShiftX(0);

		if(Input.mousePosition.y < Screen.height/100)
			ShiftZ(-speed);
		else if(Input.mousePosition.y > Screen.height - Screen.height/100)
			ShiftZ(speed);
		else
			ShiftZ(0);

		// The shift components already equal speed, so multiplying by speed again moves the camera
		// 25 units per second at speed 5.
		transform.localPosition +=  shift*Time.deltaTime*speed;
		if(TVE)
		{
			if(transform.localPosition.y > 50)
				if(Input.mouseScrollDelta.y > 0)
					transform.localPosition -=  new Vector3(0,100,0)*Time.deltaTime*speed*Input.mouseScrollDelta.y;
			if(transform.localPosition.y <= 150)
				if(Input.mouseScrollDelta.y < 0)
					transform.localPosition -=  new Vector3(0,100,0)*Time.deltaTime*speed*Input.mouseScrollDelta.y;
		}
		
	}

	public void ShiftX(float x)
	{
		shiftx = x;
		ShiftCamera();
	}

	public void ShiftZ(float z)
	{
		shiftz = z;
		ShiftCamera();
	}

	public void ShiftCamera()
	{
		shift = new Vector3(shiftx,0,shiftz);
	}

	public void EnableTacticView()
	{
		if(!TVE)
		{
			oldpos = transform.localPosition;
			transform.localPosition = new Vector3(0,150,0);
			transform.localRotation = Quaternion.Euler(90,0,0);
			TVE = true;
		}
		else
		{
			transform.localPosition = oldpos;
			// Leaving the tactic view restores the saved position but sets a fixed 35 degree tilt.
			transform.localRotation =  Quaternion.Euler(35,0,0);
			TVE = false;
		}
	}
}
