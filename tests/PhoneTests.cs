/*
 * Checks the serial link through Merg against a separate process: each test runs bash on the
 * "phone" file beside the tests, waits for the device file to exist, builds level 1 and clicks
 * Connect. Send writes a line to that process's input, Until steps frames in real time until a
 * condition holds, and Dispose closes the input and waits for the process to end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// Each test runs the phone's stand-in, sends it lines as the phone would, and ends it.
public class PhoneTests : Scenes, IDisposable
{
    readonly Process phone = Process.Start(new ProcessStartInfo("bash", Path.Combine(AppContext.BaseDirectory, "phone")) { RedirectStandardInput = true });
    Merg merg;

    public PhoneTests()
    {
        phone.StandardInput.AutoFlush = true;
        while (!File.Exists("/dev/cu.Bluetooth-Incoming-Port")) Thread.Sleep(10);
        Level();
        merg = player.GetComponent<Merg>();
        Type("Connect");
    }

    public void Dispose()
    {
        phone.StandardInput.Close();
        phone.WaitForExit();
    }

    // Runs frames in real time until the phone's lines have had their effect.
    static void Until(Func<bool> done)
    {
        // At most 500 rounds of 10 ms, about five seconds; Until returns without failing, so the
        // assert after it reports a timeout.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            Engine.Frame(0.01f);
        }
    }

    void Send(string line) => phone.StandardInput.WriteLine(line);

    [Fact]
    public void OrientationTurnsThePlayerFromTheCalibration()
    {
        Send(">3,1");
        Send(">3,1,30,0,0");
        Send(">3,1,40,0,0");
        Until(() => player.transform.eulerAngles.z == 330);
        Assert.Equal(330, player.transform.eulerAngles.z);
        Type("Calibrate");
        Send(">3,1,0,0,0");
        Until(() => player.transform.eulerAngles.z == 350);
        Assert.Equal(350, player.transform.eulerAngles.z);
    }

    [Fact]
    public void APushOverTheThresholdPings()
    {
        Send(">10,1,0,3,0");
        Send(">10,1,0,5,0");
        Until(() => merg.shootX == 5);
        Assert.Null(player.playerAudio.clip);
        Send(">10,1,0,0,0");
        Until(() => player.playerAudio.clip != null);
        Assert.Equal("closeWall", player.playerAudio.clip.name);
    }

    [Fact]
    public void DisconnectAndLeavingCloseThePort()
    {
        Type("Disconnect");
        Assert.False(merg.sp.IsOpen);
        Assert.True(merg.serialThread.Join(5000));
        Type("D");
        Assert.Equal(new Vector3(2, -1), player.transform.position);
        Type("x");
        Assert.True(merg.sp.IsOpen);
        // Null is end of input, which quits the game; Running is reset after for later tests.
        Program.Command(null);
        Assert.False(merg.sp.IsOpen);
        Engine.Running = true;
    }
}
