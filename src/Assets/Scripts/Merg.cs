/*
 * Reads a sensor stream from a serial port on a background thread and turns it into rotation and
 * shoot actions. recData gathers bytes into messages and hands each one to parseValues.
 * parseValues only stores values and raises readyToRotate or readyToShoot. Update on the main
 * thread consumes those flags, rotating this object or calling Player.PlayerShoot. Keys x, c and z
 * connect, calibrate and disconnect, and connect must run before any reading happens.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO.Ports;
using System.Threading;

public class Merg : MonoBehaviour
{
    public SerialPort sp;
    public Thread serialThread;

    public float rotateX;
    public float y;
    public float z;
    public float shootX;
    public float calibration;
    public float sensor;

    public SpriteRenderer spr;
    public bool hit;


    public bool readyToShoot;
    public bool readyToRotate;

    public float shootingThreshHold = 4.0f;

    public Player player;

    /// <summary>
    /// Shot cooldown in seconds. It starts at 1.0 and is reset to TIME_LEFT (0.5) at the end of
    /// each cooldown.
    /// </summary>
    public float timeLeft = 1.0f;

    /// <summary>
    /// Sensor ids matched against the first field of a message.
    /// </summary>
    public int LINEAR_ACC = 10;
    public int ORIENT = 3;

    public float TIME_LEFT = 0.5f;

    void Start()
    {
      spr = GetComponent<SpriteRenderer>();
      sp = new SerialPort("/dev/cu.Bluetooth-Incoming-Port", 9600);
    }
    public void parseValues(string message)
    {
       string[] parsedString = message.Split(',');

       // The first field loses its leading character before parsing. For example, "x3,1.0,45"
       // gives sensor 3, and as ORIENT it sets rotateX to 45.
       string first = parsedString[0].Remove(0,1);
       if(!float.TryParse(first, out sensor)) return;

       if(sensor == ORIENT && parsedString.Length > 2 && float.TryParse(parsedString[2], out float orient))
       {
         rotateX = orient;
         readyToRotate = true;
       }

       // For LINEAR_ACC the fourth field is the acceleration, so "x10,0,0,5.2" sets shootX to 5.2.
       if(sensor == LINEAR_ACC && parsedString.Length > 3 && float.TryParse(parsedString[3], out float acc))
       {
        shootX = acc;
        readyToShoot = true;
       }
    }

    void rotateObj(float val)
    {
      // The calibration is subtracted from the reading. With calibration 30, a reading of 50 gives
      // z = -20, and a reading equal to the calibration gives 0.
      transform.localEulerAngles = new Vector3(0, 0, -val + calibration);
      readyToRotate = false;
    }

    public void shoot(float val)
    {
      // Fires only above the threshold and outside the cooldown that hit starts. A value of -4.5
      // fires and 3.9 does not.
      if(System.Math.Abs(val) > shootingThreshHold && !hit)
      {
          player.PlayerShoot();
          hit = true;
      }else{
        spr.color = Color.white;
      }
       readyToShoot = false;
    }

    /// <summary>
    /// Runs on serialThread. It reads bytes until a 255 byte ends the loop, and each time byte 62
    /// arrives it passes the text gathered so far to parseValues. The 62 byte is then appended as
    /// the first character of the next message, which parseValues strips off.
    /// </summary>
    public void recData()
    {
       if (sp != null && sp.IsOpen)
        {
           byte buffer;
           string parseString = string.Empty;
           buffer = (byte)sp.ReadByte();
           while (buffer != 255)
            {
               parseString  = parseString + (char)buffer;
               buffer = (byte)sp.ReadByte();
               if (buffer == 62)
               {
                  parseValues(parseString);
                  parseString = string.Empty;
               }
            }
        }
    }

    public void calibrate()
    {
      // Stores the current reading as the zero point that rotateObj subtracts.
      calibration = rotateX;
    }

    public void connect()
    {
       Debug.Log("Connection started");

       try
        {
            sp.Open();
            // The timeout is in milliseconds and is set after Open, so ReadByte in recData waits a
            // long time for data.
            sp.ReadTimeout = 1000000;
            sp.Handshake = Handshake.None;

            // Reading runs on its own thread so the blocking ReadByte calls do not stall Update.
            serialThread = new Thread(recData);
            serialThread.Start();

            Debug.Log("Port Opened!");
        }
        catch (System.SystemException e)
        {
            Debug.Log("Error opening = " + e.Message);
        }
    }

    public void disconnect()
    {
      try
        {
            // Closes the port, then aborts the reader thread. Any exception is logged rather than
            // thrown.
            sp.Close();
            serialThread.Abort();

            Debug.Log("Connection closed!");
        }
        catch (System.SystemException e)
        {
            Debug.Log("Error opening = " + e.Message);
        }
    }

     /// <summary>
     /// Releases the port and the reader thread when the game exits.
     /// </summary>
     void OnApplicationQuit() {
        disconnect();
    }

    void Update()
    {
       // Counts down the shot cooldown.
       if(hit)
       {
         timeLeft-= Time.deltaTime;
         if(timeLeft <= 0)
         {
           hit = false;
           timeLeft = TIME_LEFT;
         }
       }
       if (Input.GetKeyDown("x"))
       {
          Debug.Log("Connection establishing...");
          connect();
       }

       // Calibrate
       if (Input.GetKeyDown("c"))
       {
         Debug.Log("Calibrating...");
         calibrate();
       }

       // Closing the connection
       if (Input.GetKeyDown("z"))
       {
          Debug.Log("Closing the connection...");
          disconnect();
       }

       // Flags raised by parseValues on the reader thread are applied here, on the main thread
       // where the transform and Player are touched.
       if(readyToRotate)
       {
         rotateObj(rotateX);
       }

       if(readyToShoot)
       {
        shoot(shootX);
       }
    }
}
