using UnityEngine;

/// <summary>
/// Has no behaviour; attaching it adds nothing to the object.
/// </summary>
public class CleanUp : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
