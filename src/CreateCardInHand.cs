/*
 * Builds a fanned row of nine card buttons as children of this hand object and shows or hides the
 * hand as a group. On select or deselect it moves the other buttons listed in CardInHand by -500
 * or +500, finding each one by a name built from card value and hand colour. Removing a card drops
 * its value from that list and destroys its button.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class CreateCardInHand : MonoBehaviour {
	public Button	CardButton;
	public byte		Color;
	public bool		Visible;
	public List<byte>		CardInHand;

    // Start is called before the first frame update
    void Start() {
    	Visible = true;
    	Color = GameObject.Find("MainScript").GetComponent<MainScript>().GetColor();
    	name = "Main_" + Global_Values.getColor(Color);
    	CreateHand();
    }

    // Update is called once per frame
    void Update() {
    }
    /// <summary>
    /// The CanvasGroup hides the hand and stops it from catching clicks, without deactivating its
    /// children.
    /// </summary>
    void Hide() {
    	CanvasGroup	CG = GetComponent<CanvasGroup>();
    	CG.alpha = 0.0f;
    	CG.blocksRaycasts = false;
    }
    void Show() {
    	CanvasGroup	CG = GetComponent<CanvasGroup>();
    	CG.alpha = 1.0f;
    	CG.blocksRaycasts = true;
    }
    public void ToggleVisibility() {
    	if (Visible) {
    		Hide();
    		Visible = false;
    	} else {
    		Show();
    		Visible = true;
    	}
    }
	public void CreateHand() {
		float centre_distance;

		for (byte i = 1; i < 10; i++) {
			// The distance from the centre sets the height: i=1 gives 3.5, so the y position is
			// the screen height divided by 10.5, while i=4 and i=5 give 0.5, dividing it by 7.5,
			// which raises the middle cards. Screen.width/9 is integer division.
			centre_distance = System.Math.Abs(-4.5f + i);
			Instantiate(CardButton, 
				new Vector3(Screen.width / 9 * i, Screen.height / (centre_distance + 7), 0.0f),
				new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z + (4.5f - i) * 0.015f, 
				transform.rotation.w), transform);
		}
	}
	public void SelectCard(byte card, string card_name) {
		foreach (byte i in CardInHand) {
			if (i != card) {
				GameObject.Find("Button_" + Global_Values.getCard(i) + "_" + Global_Values.getColor(Color)).GetComponent<CardButton_Script>().move(-500.0f);
			}
		}
	}
	public void DeselectCard(byte card, string card_name) {
		foreach (byte i in CardInHand) {
			if (i != card) {
				GameObject.Find("Button_" + Global_Values.getCard(i) + "_" + Global_Values.getColor(Color)).GetComponent<CardButton_Script>().move(500.0f);
			}
		}
	}
	public void Remove(byte card) {
		DestroyCard(card);
	}
	/// <summary>
	/// Button names follow Button_&lt;card&gt;_&lt;colour&gt;; a value missing from the list is
	/// ignored by List.Remove.
	/// </summary>
	public void DestroyCard(byte card) {
		CardInHand.Remove(card);
		Destroy(GameObject.Find("Button_" + Global_Values.getCard(card) + "_" + Global_Values.getColor(Color)));
	}
	public void ReorganizeHand(byte card) {
	}
}
