/*
 * Turns this component on only while a camera sees its object.
 */
using UnityEngine;

public class Render : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void OnBecameVisible()
    {
        enabled = true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }
}
