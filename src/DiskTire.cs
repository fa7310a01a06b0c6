/*
 * Exposes inspector-assigned arrays of disk and tire objects plus sprite arrays.
 */
using UnityEngine;

public class DiskTire : MonoBehaviour
{
    public GameObject[] disks;
    public GameObject[] tires;

    public Sprite[] iconsDisks;
    public Sprite[] iconsTires;
}
