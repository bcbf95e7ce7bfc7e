/*
 * Each frame casts a ray straight down from offset units below this object, places the shadow
 * object on the first hit and hides it when nothing is below.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour
{
    [SerializeField] private GameObject shadow;
    [SerializeField] private float offset;
    
    RaycastHit hit;


    // Update is called once per frame
    void Update()
    {
        Ray ray = new Ray(transform.position - Vector3.up * offset, -Vector3.up);

        if (Physics.Raycast(ray, out hit))
        {
            shadow.SetActive(true);
            shadow.transform.position = hit.point;
        }
        else
        {
            shadow.SetActive(false);
        }
    }
}
