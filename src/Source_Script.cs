/*
 * Empty behaviour; Start and Update do nothing.
 */
using UnityEngine;

public class Source_Script : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
