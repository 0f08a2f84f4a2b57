/*
 * Each frame, casts a ray from the mouse through mainCamera and publishes the hit object's name,
 * or null on a miss. Empty slots and cards, recognised by EP( and C( in their names, are flagged
 * as viewed.
 */
using UnityEngine;

public class GetViewedObject : MonoBehaviour
{
    [SerializeField]
    private Camera mainCamera;

    public string viewedObject;
    public RaycastHit CurrentObject;

    void Start()
    {
    }

    void Update()
    {
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out CurrentObject))
        {
            viewedObject = CurrentObject.transform.gameObject.name;

            if (viewedObject.Contains("EP(")) {
                GameObject.Find(viewedObject).GetComponent<EmptyPlace_Script>().SetViewed();
            }
            if (viewedObject.Contains("C(")) {
                GameObject.Find(viewedObject).GetComponent<Card_Script>().SetViewed();
            }
        }
        else {
            viewedObject = null;
        }
    }
}
