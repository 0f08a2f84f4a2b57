/*
 * Drives one card button in the hand. On Start it appends the next number to the parent
 * CreateCardInHand list, takes that number as its Value, and names itself and loads its sprites
 * from Color and Value. Each frame it runs a vertical move started by move and follows the mouse
 * while selected. Otherwise it eases toward a fanned slot computed from its index in the list.
 * SelectCard toggles selection and coordinates placing with MainScript.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CardButton_Script : MonoBehaviour
{
	public byte Color,Value;
	float speed;
	bool moving;
	bool Selected,Visible=true;
	Vector3 defaultpos, oldpos;

	// Use this for initialization
	void Start ()
	{
		// At a screen width of 2000 pixels the scale is 0.5 + 0.5 = 1.
		transform.localScale = new Vector3(0.5f + Screen.width/4000f,0.5f + Screen.width/4000f,0);
		
		List<byte> Cards = transform.parent.GetComponent<CreateCardInHand>().CardInHand;
		Color = transform.parent.GetComponent<CreateCardInHand>().Color;
		Cards.Add((byte)(Cards.Count + 1));
		Value = (byte)Cards.Count;
		
		name = "Button_"+Global_Values.getCard(Value)+"_"+Global_Values.getColor(Color);

		GetComponent<Image>().sprite = Resources.Load("Sprites/"+Global_Values.getColor(Color)+"/"+Global_Values.getCard(Value),typeof(Sprite)) as Sprite;

		SpriteState spriteState = new SpriteState();
		spriteState.highlightedSprite = Resources.Load("Sprites/"+Global_Values.getColor(Color)+"/"+Global_Values.getCard(Value)+"H",typeof(Sprite)) as Sprite;
		GetComponent<Button> ().spriteState = spriteState;

		defaultpos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A move stops once the card is 125 units below its start going down, or above its start
		// going up.
		if(transform.position.y <= defaultpos.y - 125 && speed<0)
			moving = false;

		if(transform.position.y > defaultpos.y && speed>0)
			moving = false;

		if(moving)
			transform.Translate(0,Time.deltaTime*speed,0);

		if(Selected)
			transform.position = Input.mousePosition;
		
		List<byte> Cards = transform.parent.GetComponent<CreateCardInHand>().CardInHand;

		bool place = GameObject.Find("MainScript").GetComponent<MainScript>().IsPlacing();

		// Slots are centred on 4.5. With 5 cards, indexes 0 to 4 give x = 2.5 to 6.5, and y is 2
		// for the outer cards and 0 for the middle one.
		float x = Cards.IndexOf(Value) + 1 + (9 - Cards.Count - 1)/2f;
		float y = Math.Abs(-4.5f + x);

		if(transform.position.x != Screen.width/9*x && !place && !moving)
		{
			// Moving by the remaining gap times deltaTime closes part of the distance each frame,
			// so the card eases in. The z tilt grows the farther the slot is from 4.5.
			transform.Translate(Time.deltaTime*-(transform.position.x-Screen.width/9*x),0,0);
			transform.rotation = new Quaternion(transform.rotation.x,transform.rotation.y,(4.5f-x)*0.015f,transform.rotation.w);
		}

		// The target height is Screen.height/(y+7), so the middle card sits highest at height/7
		// and the outer cards sit lower.
		if(transform.position.y != Screen.height/(y+7) && !moving && !place)
			transform.Translate(0,Time.deltaTime*-(transform.position.y-Screen.height/(y+7)),0);

	}

	public void ShowEffect()
	{
		GameObject.Find("Card_Text_P1").GetComponent<Text>().text = Global_Values.getTitle(Value) + "\n" + Global_Values.getEffect(Value);
		GameObject.Find("Desc_BG_P1").GetComponent<Image>().color = new Color32(0,0,0,100);
		transform.SetAsLastSibling ();
	}

	public void HideEffect()
	{
		GameObject.Find("Card_Text_P1").GetComponent<Text>().text = "";
		GameObject.Find("Desc_BG_P1").GetComponent<Image>().color = new Color32(0,0,0,0);
	}
	public void SelectCard()
	{
		// A second click on the selected card goes to the else branch, which undoes the
		// selection and hands the click to NewCard when one exists; a click on another card
		// while one is held does nothing.
		if(!Selected && GameObject.Find("MainScript").GetComponent<MainScript>().CanPlay() && !GameObject.Find("NewCard"))
		{
			// Play is blocked before placing begins, and the else branch releases it only after
			// the card is back at its old position.
			GameObject.Find("MainScript").GetComponent<MainScript>().PreventPlay();
			transform.parent.GetComponent<CreateCardInHand>().SelectCard(Value,name);
			oldpos = transform.position;
			Selected = true;
			GameObject.Find("MainScript").GetComponent<MainScript>().TogglePlacing();
			GameObject.Find("MainScript").GetComponent<MainScript>().SetCard(Value);
			ShowEffect();
		}
		else if(Selected)
		{
			if(GameObject.Find("NewCard"))
				GameObject.Find("NewCard").GetComponent<NewCard_Script>().OnClick();
			else
				ToggleVisible(true);
			transform.parent.GetComponent<CreateCardInHand>().DeselectCard(Value,name);
			Selected = false;
			GameObject.Find("MainScript").GetComponent<MainScript>().TogglePlacing();
			transform.position = oldpos;
			HideEffect();
			GameObject.Find("MainScript").GetComponent<MainScript>().StopPreventPlay();
		}
	}

	public void move(float speed)
	{
		this.speed = speed;
		moving = true;
	}

	public void ToggleVisible(bool state)
	{
		Visible = state;
		if(!Visible)		
			GetComponent<Button>().image.color = new Color32(255,255,255,0);
		else
			GetComponent<Button>().image.color = new Color32(255,255,255,255);
	}

	/// <summary>
	/// This only asks the parent to remove Value from the hand; the object is not destroyed here.
	/// </summary>
	public void Destroy()
	{
		transform.parent.gameObject.GetComponent<CreateCardInHand>().Remove(Value);
	
	}
}
