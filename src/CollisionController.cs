/*
 * Detaches the two markers s1 and s2 and hides their meshes, then destroys every other sphereContr
 * object found in the scene. After that it keeps s1 and s2 at the positions of p1 and p2 each
 * frame.
 */
using UnityEngine;

public class CollisionController : MonoBehaviour
{
    public Transform s1, s2, p1, p2;

    void Start()
    {
        s1.parent = null;
        s2.parent = null;
        s1.GetComponent<MeshRenderer>().enabled = false;
        s2.GetComponent<MeshRenderer>().enabled = false;
        // FindObjectsOfType returns only active objects, so inactive sphereContr objects are not
        // destroyed.
        sphereContr[] gos = (sphereContr[])FindObjectsOfType(typeof(sphereContr));
        foreach (var go in gos)
        {
            if (go.gameObject != s1.gameObject && go.gameObject != s2.gameObject)
                Destroy(go.gameObject);
        }
    }


    void Update()
    {
        // Unity's equality makes a destroyed object compare equal to null, so this stops once any
        // of them is gone.
        if (this == null || s1 == null || null == s2 || null == p1 || null == p2)
            return;

        s1.position = p1.position;
        s2.position = p2.position;
    }
}
