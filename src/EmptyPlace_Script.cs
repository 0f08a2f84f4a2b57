/*
 * Marks an empty board slot. While the mouse is over it during placement, it spawns a NewCard
 * preview one unit above and hides the hand button for the selected card and color.
 * GetViewedObject sets the viewed flag, and Update clears it once the camera's viewed name
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyPlace_Script : MonoBehaviour
{
    bool IsViewed = false;
    GameObject MainScript;
    public GameObject NewCard;

    void Start()
    {
        // The name encodes the position so others can find the slot by coordinates. NewCard_Script
        // rebuilds this name using its own y minus 1.
        name = "EP(" + transform.position.x + "," + transform.position.y + "," + transform.position.z + ")";
        MainScript = GameObject.Find("MainScript");
    }

    void Update()
    {
        if (IsViewed) {
            byte card = MainScript.GetComponent<MainScript>().GetCard();
            byte color = MainScript.GetComponent<MainScript>().GetColor();

            if (GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject != name) {
                IsViewed = false;
            }

            if (IsViewed && MainScript.GetComponent<MainScript>().IsPlacing() && GameObject.Find("NewCard") == null) {
                CreateCard();
                GameObject.Find("Button_" + Global_Values.getCard(card) + "_" + Global_Values.getColor(color)).GetComponent<CardButton_Script>().ToggleVisible(false);
            }
        }
    }

    public void SetViewed() {
        IsViewed = true;
    }

    void CreateCard() {
        if (MainScript.GetComponent<MainScript>().IsPlacing() && GameObject.Find("NewCard") == null) {
            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
            Instantiate(NewCard, pos, transform.rotation);
        }
    }

    void DestroyCard() {
        Destroy(GameObject.Find("NewCard"));
    }
}
