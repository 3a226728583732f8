/*
 * Tilts the camera about its local x axis in a short nod, then stops. Rotate starts it and
 * triggers a device vibration, and Update then steps through modes 1 to 4, one rotation step per
 * frame.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{

    public float Speed = 0.5f;
    public float Angle = 2f;
    public float Treshold = 1f;
    bool enable;
    int mode;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!enable)
        {
            return;
        }
        Vector3 axis = new Vector3(1, 0, 0);
        // Mode 1 tilts negative until the Euler x angle wraps below 360 - Angle; for example, with
        // Angle 2 that is below 358. Mode 2 tilts positive until x lies between Angle and 180.
        // Mode 3 tilts back while x stays in (0, 180). Mode 4 clears enable once x wraps to 180 or
        // more or reaches 0.
        switch (mode)
        {
            case 1: transform.RotateAroundLocal(axis, -Speed * Time.deltaTime);
                if (transform.rotation.eulerAngles.x < 360 - Angle)
                {
                    mode = 2;
                }
                break;
            case 2: transform.RotateAroundLocal(axis, Speed * Time.deltaTime);
                if (transform.rotation.eulerAngles.x < 180)
                {
                    if (transform.rotation.eulerAngles.x > Angle)
                    {
                        mode = 3;
                    }
                }
                break;
            case 3:
                if (transform.rotation.eulerAngles.x > 0)
                {
                    if (transform.rotation.eulerAngles.x < 180)
                    {
                        transform.RotateAroundLocal(axis, -Speed * Time.deltaTime);
                        
                    }
                    else
                    {
                        mode = 4;
                    }
                }
                else {
                    mode = 4;
                }
                break;
            case 4:
                enable = false;
            break;
        }
        
    }

    public void Rotate()
    {
        enable = true;
        mode = 1;
        Handheld.Vibrate();
    }
}
