/*
 * Moves an object back and forth along local x between two bounds, reversing direction at each
 * bound. On roughly half of all frames it picks a new whole-number speed from 15 to 29.
 */
using UnityEngine;

public class StartMouseScirpt : MonoBehaviour
{

    public float MaxPositionX;
    public float MinPositionX;
    public float Speed;
    public int Direction = 1;

    void Update()
    {
        if (transform.localPosition.x >= MaxPositionX)
        {
            Direction = -1;
        }

        else if (transform.localPosition.x <= MinPositionX)
        {
            Direction = 1;
        }

        if (Random.Range(0, 2) == 1)
        {
            Speed = Random.Range(15, 30);
        }

        transform.localPosition = new Vector3(transform.localPosition.x + Speed * Direction * Time.deltaTime, transform.localPosition.y, transform.localPosition.z);
    }
}
