/*
 * Drives one card on a grid of 22-unit cells. On Start it draws its value and colour from the
 * MainScript object, registers itself there and spawns empty-place markers around itself. Cards
 * find each other only through the object name C(x,y,z), built from their position, so every
 * position change is followed by Rename and SetVoisins. Passive effects of values 1 and 5 act on
 * neighbours; they are cancelled before and reapplied after each move, teleport or recall. Update
 * handles viewing, clicking, the two-step Recall relocation and the one-time phase-2 setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Card_Script : MonoBehaviour {
	/// <summary>
	/// Cleared by Protect, by a kill and at start for values 0 and 9; Unprotect restores it only
	/// for other values.
	/// </summary>
	public bool		Killable = true;
	public bool 	Enabled = true;
	private bool	Movable = true;
	/// <summary>
	/// Positions of the eight neighbouring cells, rebuilt by SetVoisins after every position
	/// change, in the order left, up, right, down, then the four diagonals.
	/// </summary>
	private List<Vector3>	Voisins;
	public byte	Color;
	public byte	Value;
	public string		Title;
	public bool 	IsViewed;
	private bool 	DeletedEP;
	private bool 	Moving;
	/// <summary>
	/// Set once the passive effect has run, so Update applies it only once in phase 2; Disable
	/// clears it so the effect runs again after a later Enable.
	/// </summary>
	private bool 	Applicated;
	/// <summary>
	/// Position saved when Recall starts moving the card; Update snaps back to it, and Recall
	/// compares against it to tell a real move from a cancel.
	/// </summary>
	private Vector3 oldpos;
	public GameObject 	Border;
	private GameObject 	MainScript;
	public GameObject 	EmptyPlace;

	void Start () {
		MainScript = GameObject.Find("MainScript");
		// Both Value and Color come from the MainScript object, so the card's identity is unknown
		// until Start has run.
		Value = MainScript.GetComponent<MainScript>().GetCard();
		Color = MainScript.GetComponent<MainScript>().GetColor();
		if (Value == 9) {
			Movable = false;
			Killable = false;
		}
		// A value-0 card is forced to colour 0 and skips NextTurn and registration, so it never
		// appears in the MainScript position lists.
		if (Value == 0) {
			Color = 0;
			Killable = false;
			Movable = false;
		} else {
			MainScript.GetComponent<MainScript>().NextTurn();
			MainScript.GetComponent<MainScript>().AddC(Color);
			// Positions are stored under the key "Color Value", for example colour 2 value 7 gives
			// "2 7"; UpdateMainList and Kill use the same key format.
			MainScript.GetComponent<MainScript>().AddX(Color.ToString()+" "+Value.ToString(), transform.position.x);
			MainScript.GetComponent<MainScript>().AddZ(Color.ToString()+" "+Value.ToString(), transform.position.z);
		}
		Title = Global_Values.getCard(Value) + " (" + Global_Values.getColor(Color) + ")";
		ChangeMaterial(255);
		// Renaming comes before the neighbour setup because other cards locate this one by the
		// C(x,y,z) name.
		Rename();
		CreateEmptyPlaces();
		SetVoisins();
	}

	void Update () {
		// While viewed, the info panel is refreshed every frame; once the camera looks at another
		// object, the panel and the hover border are removed.
		if (IsViewed && !Moving) {
			ShowInfo();
			if (GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject != name) {
				IsViewed = false;
				if (GameObject.Find("BDOverView") != null) {
					HideInfo();
					DestroyBorder();
				}
			}
			if (GameObject.Find("BDOverView") == null && IsViewed) {
				CreateBorder();
			}
			// With an action already chosen, a click makes this card the target; otherwise it
			// starts a new action with this card as the source.
			if (Input.GetMouseButtonDown(0) && !Moving && MainScript.GetComponent<MainScript>().CanPlay()) {
				if (MainScript.GetComponent<MainScript>().SelectingTarget()) {
					MainScript.GetComponent<MainScript>().PlayAction(gameObject);
				}
				else {
					MainScript.GetComponent<MainScript>().PrepareAction(gameObject);
				}
				
			}
		} else if (Input.GetMouseButtonDown(0) && Moving && !MainScript.GetComponent<MainScript>().CanPlay()) {
			Recall();
		}
		if (MainScript.GetComponent<MainScript>().GetPhase() == 2 && !Applicated && Enabled) {
			ApplyPassiveEffect();
		}
		// Phase 2 removes this card's surrounding empty places once, guarded by DeletedEP.
		if (MainScript.GetComponent<MainScript>().GetPhase() == 2 && !DeletedEP) {
			DeleteEmptyPlaces();
			DeletedEP = true;
		}
		string viewedObject= GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject;
		// While moving, the card follows the empty place under the camera's gaze at height 0, and
		// returns to oldpos when the gaze is on anything other than an empty place or the card
		// itself.
		if (Moving && viewedObject.Contains("EP(")) {
			GameObject	toMoveAt = GameObject.Find(viewedObject);
			transform.position = new Vector3(toMoveAt.transform.position.x, 0.0f, toMoveAt.transform.position.z);
		} else if (Moving && !GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject.Contains("EP(") && GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject != name) {
			transform.position = oldpos;
		}
	}
	public void Rename() {
		name = "C(" + transform.position.x.ToString() + "," + transform.position.y.ToString() + "," + transform.position.z.ToString() + ")";
	}
	public void ApplyPassiveEffect() {
		if (!Enabled) {
			return;
		}
		// Value 1 makes every same-colour, still killable neighbour in all eight cells unkillable.
		if (Value == 1) {
			GameObject		card;

			foreach (Vector3 cPos in Voisins) {
				card = GameObject.Find("C(" + cPos.x.ToString() + "," + cPos.y.ToString() + "," + cPos.z.ToString() + ")");
				if (card != null && card.GetComponent<Card_Script>().Color == Color && card.GetComponent<Card_Script>().IsKillable()) {
					card.GetComponent<Card_Script>().Protect();
				}
			}
		}
		// Value 5 next to another value 5: both are switched off. Otherwise it disables every
		// neighbour of another colour except value-0 cards.
		if (Value == 5) {
			bool	cancelled = false;
			foreach (Vector3 cPos in Voisins) {
				GameObject		card = GameObject.Find("C(" + cPos.x.ToString() + "," + cPos.y.ToString() + "," + cPos.z.ToString() + ")");
				if (card != null && card.GetComponent<Card_Script>().Value == 5) {
					CancelPassiveEffect();
					card.GetComponent<Card_Script>().Disable();
					Enabled = false;
					Applicated = false;
					cancelled = true;
				}
			}
			if (!cancelled) {
				foreach (Vector3 cPos in Voisins) {
					GameObject card = GameObject.Find("C(" + cPos.x.ToString() + "," + cPos.y.ToString() + "," + cPos.z.ToString() + ")");
					if (card != null && card.GetComponent<Card_Script>().Value != 0 && card.GetComponent<Card_Script>().Color != Color) {
						card.GetComponent<Card_Script>().Disable();
					}	
				}
			}
		}
		Applicated = true;
	}
	public void CancelPassiveEffect() {
		// Undoes the value-1 protection on same-colour neighbours; Unprotect leaves values 0 and 9
		// unkillable.
		if (Value == 1) {
			foreach (Vector3 cPos in Voisins) {
				GameObject card = GameObject.Find("C(" + cPos.x.ToString() + "," + cPos.y.ToString() + "," + cPos.z.ToString() + ")");
				if (card != null && card.GetComponent<Card_Script>().Color == Color && !card.GetComponent<Card_Script>().IsKillable()) {
					card.GetComponent<Card_Script>().Unprotect();
				}
			}
		}
		// Re-enables every neighbour, whatever its colour; because Disable cleared their
		// Applicated flag, Update reapplies their effects in phase 2.
		if (Value == 5) {
			foreach (Vector3 cPos in Voisins) {
				GameObject card = GameObject.Find("C(" + cPos.x.ToString() + "," + cPos.y.ToString() + "," + cPos.z.ToString() + ")");
				if (card != null) {
					card.GetComponent<Card_Script>().Enable();
				}
			}
		}
	}
	public void SetViewed() {
		if (MainScript.GetComponent<MainScript>().GetPhase() == 2) {
			IsViewed = true;
		}
	}
	public void Kill() {
		// Killable is cleared and the name changed before the value-3 chain runs, so recursive
		// Kill calls cannot find or kill this card again.
		if (Killable && Value != 8) {
			Killable = false;
            name = "Killed Card";
            MainScript.GetComponent<MainScript>().RemoveCOB(Color.ToString()+" "+Value.ToString());
			MainScript.GetComponent<MainScript>().RemoveC(Color);
			if (Value == 3) {
				// Value 3 also kills the first four neighbours, the orthogonal cells, looked up at
				// height 0.
				for (int i = 0; i < 4; i++) {
					string	card_name = "C(" + Voisins[i].x.ToString() + ",0," + Voisins[i].z.ToString() + ")";
					if (GameObject.Find(card_name)) {
						GameObject.Find(card_name).GetComponent<Card_Script>().Kill();
					}
				}
			}
			// Unity's Destroy takes effect after the current frame, so the calls after it still
			// run on this card.
			Destroy(gameObject);
			CancelPassiveEffect();
			DestroyBorder();
		} else if (Killable && Value == 8) {
			MainScript.GetComponent<MainScript>().RemoveCOB(Color.ToString()+" "+Value.ToString());
			Value = 10;
			MainScript.GetComponent<MainScript>().AddX(Color.ToString()+" "+Value.ToString(), transform.position.x);
			MainScript.GetComponent<MainScript>().AddZ(Color.ToString()+" "+Value.ToString(), transform.position.z);
			MainScript.GetComponent<MainScript>().UpdateCOB();
			ChangeMaterial(255);
		}
	}
	/// <summary>
	/// Skips the Killable check and every special case; only value-0 cards are spared.
	/// </summary>
	public void ForceKill() {
		if (Value != 0) {
			Killable = false;
            name = "Killed Card";
            MainScript.GetComponent<MainScript>().RemoveCOB(Color.ToString()+" "+Value.ToString());
			MainScript.GetComponent<MainScript>().RemoveC(Color);
			Destroy(gameObject);
			CancelPassiveEffect();
			DestroyBorder();
		}
	}
	public void ChangeMaterial(byte alpha) {
		// Renderer.materials returns a copy of the array, so it is written back after the first
		// slot is replaced with the material for this card and colour.
		Material[] mat = GetComponent<Renderer>().materials;
		mat[0] = Resources.Load("Material/" + Global_Values.getCard(Value) + "_" + Global_Values.getColor(Color),typeof(Material)) as Material;
		mat[0].color = new Color32(255, 255, 255, alpha);
		GetComponent<Renderer>().materials = mat;
	}
	public void Move(float x, float z) {
		CancelPassiveEffect();
		// Pushes a chain: a card in the target cell is moved the same offset first, so the cells
		// free up from the far end. CheckMove is meant to confirm the chain beforehand.
		if (GameObject.Find("C(" + (transform.position.x+x).ToString() + "," + transform.position.y.ToString() + "," + (transform.position.z+z).ToString() + ")")) {
			GameObject.Find("C(" + (transform.position.x+x).ToString() + "," + transform.position.y.ToString() + "," + (transform.position.z+z).ToString() + ")").GetComponent<Card_Script>().Move(x,z);
		}
		transform.position = new Vector3(transform.position.x+x, transform.position.y, transform.position.z+z);
		Rename();
		SetVoisins();
		UpdateMainList();
		ApplyPassiveEffect();
	}
	/// <summary>
	/// Walks the occupied cells in the move direction until an empty one. For example, a card at
	/// x=0 moving +22 asks the card at 22, which asks about 44; any unmovable card in the chain
	/// makes it false.
	/// </summary>
	public bool CheckMove(float x, float z) {
		if (!IsMovable()) {
			return (false);
		}
		if (GameObject.Find("C(" + (transform.position.x+x).ToString() + "," + transform.position.y.ToString() + "," + (transform.position.z+z).ToString() + ")")) {
			return (GameObject.Find("C(" + (transform.position.x+x).ToString() + "," + transform.position.y.ToString() + "," + (transform.position.z+z).ToString() + ")").GetComponent<Card_Script>().CheckMove(x,z));
		} else {
			return (true);
		}
	}
	/// <summary>
	/// Same refresh sequence as Move, but with no push, so the target cell is expected to be free.
	/// </summary>
	public void Teleport(Vector3 pos) {
		CancelPassiveEffect();
		transform.position = pos;
		Rename();
		SetVoisins();
		UpdateMainList();
		ApplyPassiveEffect();
	}
	public void UpdateMainList() {
		MainScript.GetComponent<MainScript>().ModX(Color.ToString()+" "+Value.ToString(), transform.position.x);
		MainScript.GetComponent<MainScript>().ModZ(Color.ToString()+" "+Value.ToString(), transform.position.z);
	}
	public bool IsEnabled() {
		return (Enabled);
	}
	public bool IsMovable() {
		return (Movable);
	}
	public bool IsKillable() {
		return (Killable);
	}
	public void Disable() {
		Enabled = false;
		CancelPassiveEffect();
		Applicated = false;
	}
	public void Enable() {
		Enabled = true;
	}
	public void Protect() {
		Killable = false;
	}
	public void Unprotect() {
		if (Value != 0 && Value != 9) {
			Killable = true;
		}
	}
	public void ShowInfo() {
		GameObject.Find("Card_Text_P2").GetComponent<Text>().text = Global_Values.getTitle(Value) + " (" + Global_Values.getColor(Color) + ")\n" + Global_Values.getEffect(Value);
        GameObject.Find("Desc_BG_P2").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
	}
	public void HideInfo() {
		GameObject.Find("Card_Text_P2").GetComponent<Text>().text = "";
        GameObject.Find("Desc_BG_P2").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
	}
	void CreateBorder() {
		Instantiate(Border, transform.position, transform.rotation);
	}
	public List<Vector3> GetVoisins() {
		return Voisins;
	}
	void DestroyBorder() {
		Destroy(GameObject.Find("BDOverView"));
	}
	/// <summary>
	/// Two-step relocation. The first call makes the card translucent and saves oldpos. The second
	/// commits the move and ends the turn if the position changed, or cancels without using a turn.
	/// </summary>
	public void Recall() {
		if (!Moving) {
			DestroyBorder();
			Moving = true;
			ChangeMaterial(60);
			oldpos = transform.position;
		} else if (oldpos != transform.position) {
			Moving = false;
			ChangeMaterial(255);
			CancelPassiveEffect();
			Rename();
			SetVoisins();
			ApplyPassiveEffect();
			UpdateMainList();
			GameObject.Find("MainScript").GetComponent<MainScript>().StopRecall();
			GameObject.Find("MainScript").GetComponent<MainScript>().NextTurn();
		} else {
			GameObject.Find("MainScript").GetComponent<MainScript>().StopRecall();
			DestroyBorder();
			Moving = false;
			ChangeMaterial(255);
		}
	}

	/// <summary>
	/// For each of the eight neighbouring cells, spawns an empty place one unit below unless a card
	/// already sits at card height or an empty place already exists there. For example, a card at
	/// (0,0,0) checks C(-22,0,0) and EP(-22,-1,0) for its left cell.
	/// </summary>
	public void CreateEmptyPlaces() {
		float		x = transform.position.x;
		float		y = transform.position.y - 1.0f;
		float		z = transform.position.z;
		float		step = 22;

		Vector3		Left = new Vector3(x - step, y, z);
		Vector3		Up = new Vector3(x, y, z + step);
		Vector3		Right = new Vector3(x + step, y, z);
		Vector3		Down = new Vector3(x, y, z - step);
		Vector3		UpLeft = new Vector3(x - step, y, z + step);
		Vector3		UpRight = new Vector3(x + step, y, z + step);
		Vector3		DownLeft = new Vector3(x - step, y, z - step);
		Vector3		DownRight = new Vector3(x + step, y, z - step);

		string		nextC_Left = "(" + (x - step).ToString() + "," + y.ToString() + "," + z.ToString() + ")"; 
		string		nextC_Up = "(" + x.ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		nextC_Right = "(" + (x + step).ToString() + "," + y.ToString() + "," + z.ToString() + ")";
		string		nextC_Down = "(" + x.ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";
		string		nextC_UpLeft = "(" + (x - step).ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		nextC_UpRight = "(" + (x + step).ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		nextC_DownLeft = "(" + (x - step).ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";
		string		nextC_DownRight = "(" + (x + step).ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";

		// The b-prefixed names use the card's own height to look for neighbouring cards, while the
		// plain names use the height below to look for empty places.
		y = y + 1;
		string		bnextC_Left = "(" + (x - step).ToString() + "," + y.ToString() + "," + z.ToString() + ")"; 
		string		bnextC_Up = "(" + x.ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		bnextC_Right = "(" + (x + step).ToString() + "," + y.ToString() + "," + z.ToString() + ")";
		string		bnextC_Down = "(" + x.ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";
		string		bnextC_UpLeft = "(" + (x - step).ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		bnextC_UpRight = "(" + (x + step).ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		bnextC_DownLeft = "(" + (x - step).ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";
		string		bnextC_DownRight = "(" + (x + step).ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";


		if (GameObject.Find("C" + bnextC_Left) == null && GameObject.Find("EP" + nextC_Left) == null) {
			Instantiate(EmptyPlace, Left, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_Up) == null && GameObject.Find("EP" + nextC_Up) == null) {
			Instantiate(EmptyPlace, Up, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_Right) == null && GameObject.Find("EP" + nextC_Right) == null) {
			Instantiate(EmptyPlace, Right, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_Down) == null && GameObject.Find("EP" + nextC_Down) == null) {
			Instantiate(EmptyPlace, Down, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_UpLeft) == null && GameObject.Find("EP" + nextC_UpLeft) == null) {
			Instantiate(EmptyPlace, UpLeft, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_UpRight) == null && GameObject.Find("EP" + nextC_UpRight) == null) {
			Instantiate(EmptyPlace, UpRight, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_DownLeft) == null && GameObject.Find("EP" + nextC_DownLeft) == null) {
			Instantiate(EmptyPlace, DownLeft, transform.rotation);
		}
		if (GameObject.Find("C" + bnextC_DownRight) == null && GameObject.Find("EP" + nextC_DownRight) == null) {
			Instantiate(EmptyPlace, DownRight, transform.rotation);
		}
	}
	/// <summary>
	/// Removes the empty places in the eight cells around this card, at one unit below its height.
	/// </summary>
	public void DeleteEmptyPlaces() {
		float		x = transform.position.x;
		float		y = transform.position.y - 1.0f;
		float		z = transform.position.z;
		float		step = 22;

		string		nextC_Left = "(" + (x - step).ToString() + "," + y.ToString() + "," + z.ToString() + ")"; 
		string		nextC_Up = "(" + x.ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		nextC_Right = "(" + (x + step).ToString() + "," + y.ToString() + "," + z.ToString() + ")";
		string		nextC_Down = "(" + x.ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";
		string		nextC_UpLeft = "(" + (x - step).ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		nextC_UpRight = "(" + (x + step).ToString() + "," + y.ToString() + "," + (z + step).ToString() + ")";
		string		nextC_DownLeft = "(" + (x - step).ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";
		string		nextC_DownRight = "(" + (x + step).ToString() + "," + y.ToString() + "," + (z - step).ToString() + ")";

		if (GameObject.Find("EP" + nextC_Left) != null) {
			Destroy(GameObject.Find("EP" + nextC_Left));
		}
		if (GameObject.Find("EP" + nextC_Up) != null) {
			Destroy(GameObject.Find("EP" + nextC_Up));
		}
		if (GameObject.Find("EP" + nextC_Right) != null) {
			Destroy(GameObject.Find("EP" + nextC_Right));
		}
		if (GameObject.Find("EP" + nextC_Down) != null) {
			Destroy(GameObject.Find("EP" + nextC_Down));
		}
		if (GameObject.Find("EP" + nextC_UpLeft) != null) {
			Destroy(GameObject.Find("EP" + nextC_UpLeft));
		}
		if (GameObject.Find("EP" + nextC_UpRight) != null) {
			Destroy(GameObject.Find("EP" + nextC_UpRight));
		}
		if (GameObject.Find("EP" + nextC_DownLeft) != null) {
			Destroy(GameObject.Find("EP" + nextC_DownLeft));
		}
		if (GameObject.Find("EP" + nextC_DownRight) != null) {
			Destroy(GameObject.Find("EP" + nextC_DownRight));
		}
	}
	public void SetVoisins() {
		float		x = transform.position.x;
		float		y = transform.position.y;
		float		z = transform.position.z;
		float		step = 22;

		Vector3		Left = new Vector3(x - step, y, z);
		Vector3		Up = new Vector3(x, y, z + step);
		Vector3		Right = new Vector3(x + step, y, z);
		Vector3		Down = new Vector3(x, y, z - step);
		Vector3		UpLeft = new Vector3(x - step, y, z + step);
		Vector3		UpRight = new Vector3(x + step, y, z + step);
		Vector3		DownLeft = new Vector3(x - step, y, z - step);
		Vector3		DownRight = new Vector3(x + step, y, z - step);

		Voisins = new List<Vector3>(new Vector3[] { Left, Up, Right, Down, UpLeft, UpRight, DownLeft, DownRight});
	}
	/// <summary>
	/// Flood fill: adds this card's key to ConnectedCard, then recurses into each neighbour at
	/// height 0 whose key is not yet listed, so each key is visited at most once.
	/// </summary>
	public void ConnectCard() {
		MainScript.GetComponent<MainScript>().ConnectedCard.Add(Color.ToString() + " " + Value.ToString());
		UpdateMainList();
		foreach (Vector3 pos in Voisins) {
			string		card_name = "C(" + pos.x.ToString() + ",0," + pos.z.ToString() + ")";
			if (GameObject.Find(card_name)) {
				string		card_key = GameObject.Find(card_name).GetComponent<Card_Script>().Color.ToString() + " " + GameObject.Find(card_name).GetComponent<Card_Script>().Value.ToString();
				if (!MainScript.GetComponent<MainScript>().ConnectedCard.Contains(card_key)) {
					GameObject.Find(card_name).GetComponent<Card_Script>().ConnectCard();
				}
			}
		}
	}
}
