/*
 * Unparents itself on Awake while remembering the parent, then destroys itself once that parent is
 * gone.
 */
using UnityEngine;

public class FlagCarController : MonoBehaviour
{

    public GameObject parent;

    void Awake()
    {
        parent = transform.parent.gameObject;
        transform.parent = null;
    }

    
    void Update()
    {
        if(parent==null)
            Destroy(gameObject);
    }
}
