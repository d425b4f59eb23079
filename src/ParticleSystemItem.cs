/*
 * Sets this object's particle renderer sorting order to 20 at start.
 */
using UnityEngine;

public class ParticleSystemItem : MonoBehaviour
{
    private int sortingOrder = 20;

    void Start()
    {
        gameObject.particleSystem.renderer.sortingOrder = sortingOrder;
    }
}
