/*
 * Schedules its own GameObject for destruction lifeTime seconds after Awake runs.
 */
using UnityEngine;

public class RemoveSelf : MonoBehaviour
{
    public float lifeTime;

    void Awake()
    {
        Destroy(gameObject, lifeTime);
    }
}
