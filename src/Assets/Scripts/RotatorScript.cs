using UnityEngine;

public class RotatorScript : MonoBehaviour
{

    public float Speed;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(transform.position, new Vector3(0, 1, 0), Speed * Time.deltaTime);
    }
}
