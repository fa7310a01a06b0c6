/*
 * Trigger volume that marks as fallen any cargo whose root object enters it.
 */
using UnityEngine;

public class CargoLimit : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    void OnTriggerEnter(Collider other)
    {
        Cargo cargo = other.transform.root.GetComponent<Cargo>();
        if (cargo)
        {
            cargo.SetFall();
        }
    }
}
