/*
 * Forwards connect, disconnect and calibrate calls to the assigned Merg instance.
 */
using UnityEngine;

public class ControlScript : MonoBehaviour
{
    public Merg merg;

    public void connect()
    {
        merg.connect();
    }

    public void disconnect()
    {
        merg.disconnect();
    }

    public void calibrate()
    {
        merg.calibrate();
    }
}
