/*
 * Spins this object about z each frame by the gyroscope's unbiased z rate.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 0, Input.gyro.rotationRateUnbiased.z);
    }
}
