/*
 * Drives the translucent preview card that an empty slot spawns. It takes the current card and
 * color from MainScript and loads a tinted material once. As soon as the mouse leaves both the
 * preview and its slot, it destroys itself and re-shows the hand button. A click replaces it with
 * the Card prefab, removing the slot and the button.
 */
using UnityEngine;

public class NewCard_Script : MonoBehaviour
{
    public byte Color, Value;
    bool Updated = false;
    public GameObject Card;

    void Start()
    {
        // Only one preview may exist, so an older one is destroyed before this object takes the
        // name.
        if (GameObject.Find("NewCard"))
            Destroy(GameObject.Find("NewCard"));
        name = "NewCard";
        Value = GameObject.Find("MainScript").GetComponent<MainScript>().GetCard();
        Color = GameObject.Find("MainScript").GetComponent<MainScript>().GetColor();
    }

    void Update()
    {
        // A zero color or card number loads no material. Updated limits the load to one.
        if (Color != 0 && Value != 0 && !Updated) {
            ChangeMaterial();
            Updated = true;
        }
        
        // The slot sits one unit below the preview, matching the offset EmptyPlace_Script uses.
        string emptyPlaceName = "EP(" + transform.position.x + "," + (transform.position.y-1) + "," + transform.position.z + ")";
        string viewedObject = GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject;
        if (viewedObject != name && viewedObject != emptyPlaceName) {
            GameObject MainScript = GameObject.Find("MainScript");
            byte card = MainScript.GetComponent<MainScript>().GetCard();
            byte color = MainScript.GetComponent<MainScript>().GetColor();
            Destroy(gameObject);
            GameObject.Find("Button_" + Global_Values.getCard(card) + "_" + Global_Values.getColor(color)).GetComponent<CardButton_Script>().ToggleVisible(true);
        }
    }

    void ChangeMaterial() {
        Material[] mats = GetComponent<Renderer>().materials;
        Material material = Resources.Load("Material/" + Global_Values.getCard(Value) + "_" + Global_Values.getColor(Color), typeof(Material)) as Material;
        // Alpha 60 out of 255 is set on the loaded material before it replaces the first slot.
        material.color = new Color32(255, 255, 255, 60);
        mats[0] = material;
        GetComponent<Renderer>().materials = mats;
    }
    
    public void OnClick() {
        GameObject emptyPlace = GameObject.Find("EP(" + transform.position.x + "," + (transform.position.y-1) + "," + transform.position.z + ")");
        GameObject btn = GameObject.Find("Button_" + Global_Values.getCard(Value) + "_" + Global_Values.getColor(Color));
        Destroy(emptyPlace);
        Destroy(gameObject);
        btn.GetComponent<CardButton_Script>().Destroy();
        // Unity defers Destroy to the end of the frame, so this transform is still readable here.
        Instantiate(Card, transform.position, transform.rotation);
    }
}
