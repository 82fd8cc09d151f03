/*
 * Schedules its own game object's destruction lifetime seconds later.
 */
using UnityEngine;

public class FX_Object : MonoBehaviour
{
    public float lifetime = 1f;

    void Update()
    {
        Destroy(gameObject, lifetime);
    }

}
