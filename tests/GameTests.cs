/*
 * Drives the example's scenes frame by frame with the same lines a console user types. The Scenes
 * base builds a scene through Program.Build, runs its first 0.1-second frame so Awake and Start
 * happen, and keeps the new player; Run and Type then step Engine.Frame in 0.1-second steps.
 * Engine, Program, Time and Input hold static state, so tests in this assembly run one at a time.
 * Most tests start in level 1 at cell (1, -1) and check positions, clip names, panels and the
 * health text.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example's scenes as the game does.
public abstract class Scenes
{
    protected Player player;

    // Builds a scene as the game loads it, and runs its first frame (Awake, Start).
    protected void Level(int scene = 1)
    {
        Program.Build(scene);
        Engine.Frame(0.1f);
        player = Program.player;
    }

    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f) Engine.Frame(0.1f);
    }

    // Types a line as the player would, then waits out the clip that it starts.
    protected static void Type(string line)
    {
        Program.Command(line);
        // One second is about ten frames, longer than the 0.5-second clips the host gives every
        // AudioClip field.
        Run(1);
    }

}

public class GameTests : Scenes
{
    Vector3 Cell => player.transform.position;
    string Clip => player.playerAudio.clip.name;

    [Fact]
    public void WalkingStepsOntoFreeCellsAndBumpsIntoWalls()
    {
        Level();
        // From (1, -1), D reaches the free cell (2, -1); W then faces the all-wall top row and
        // costs one health, 5 to 4.
        Type("D");
        Assert.Equal(new Vector3(2, -1), Cell);
        Assert.StartsWith("footStep", Clip);
        Type("W");
        Assert.Equal(new Vector3(2, -1), Cell);
        Assert.StartsWith("hitWall", Clip);
        Assert.Equal("HEALTH : 4", player.score.text);
        Type("A");
        Type("S");
        Assert.Equal(new Vector3(1, -2), Cell);
    }

    [Fact]
    public void TurningChangesWhereFire1Steps()
    {
        Level();
        Type("Y");
        Assert.Equal(270, player.transform.eulerAngles.z);
        Type("Fire1");
        Assert.Equal(new Vector3(2, -1), Cell);
        Type("T");
        Type("T");
        Type("Fire1");
        Assert.Equal(new Vector3(1, -1), Cell);
        Type("T");
        Type("Fire1");
        Assert.Equal(new Vector3(1, -2), Cell);
        Type("T");
        Type("Fire1");
        Assert.Equal(new Vector3(1, -2), Cell);
        Assert.StartsWith("hitWall", Clip);
        Type("T");
        Type("Fire1");
        Assert.Equal(new Vector3(1, -1), Cell);
    }

    [Fact]
    public void EchoPingTellsHowFarTheWallAheadIs()
    {
        Level();
        Type("R");
        Assert.Equal("closeWall", Clip);
        // Facing up, the wall is 1 away, giving closeWall; after Y, facing right along row 1 it is
        // 5 away at x 6, and each Fire1 brings it to 4, 3, 2 and 1.
        Type("Y");
        Type("R");
        Assert.Equal("sentTowall", Clip);
        foreach (var clip in new[] { "farWall", "medWall", "nearWall", "closeWall" })
        {
            Type("Fire1");
            Type("R");
            Assert.Equal(clip, Clip);
        }
    }

    [Fact]
    public void FiveBumpsEndTheGame()
    {
        Level();
        for (int i = 0; i < 5; i++) Type("W");
        Run(2);
        Assert.True(player.gameOverMenu.activeSelf);
        Assert.False(player.controlPanel.activeSelf);
        Assert.False(player.backgroundSource.isPlaying);
        Run(40);
        Assert.Equal("dead", player.soundEffects.clip.name);
        Assert.True(player.soundEffects.isPlaying);
        // After game over S no longer moves the player, though (1, -2) is free.
        Type("S");
        Assert.Equal(new Vector3(1, -1), Cell);
    }

    [Fact]
    public void SteppingOntoTheExitWins()
    {
        Level();
        // Right four to (5, -1), down two to (5, -3), left two onto the exit at (3, -3).
        foreach (var key in "DDDDSSAA") Type(key.ToString());
        Assert.True(player.victoryMenu.activeSelf);
        Assert.False(player.controlPanel.activeSelf);
        Run(40);
        Assert.Equal("victory", player.soundEffects.clip.name);
        Assert.True(player.soundEffects.isPlaying);
        Type("D");
        Assert.Equal(new Vector3(3, -3), Cell);
    }

    [Fact]
    public void AmbientSoundsPlayOnTheirTimers()
    {
        Level();
        Run(20.5f);
        Assert.StartsWith("instans", player.soundEffects.clip.name);
        Run(10);
        Assert.StartsWith("ambiance", player.soundEffects.clip.name);
    }

    [Fact]
    public void CameraFollowsOnceTheStepIsHeard()
    {
        Level();
        var camera = Engine.Objects.Find(o => o.name == "Main Camera").transform;
        Program.Command("D");
        Engine.Frame(0.1f);
        Assert.Equal(new Vector3(1, -1, -10), camera.position);
        Run(1);
        Assert.Equal(new Vector3(2, -1, -10), camera.position);
    }

    [Fact]
    public void GyroTurnsThePlayerEachFrame()
    {
        Level();
        Program.Command("gyro 2");
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        Program.Command("gyro 0");
        // Two frames at rate 2 give 4 degrees, not 0.4, so the rate is applied per frame rather
        // than scaled by deltaTime.
        Assert.Equal(4, player.transform.eulerAngles.z);
    }

    [Fact]
    public void MenuButtonsLoadTheirScenes()
    {
        Level(0);
        Type("Play");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        foreach (var (level, next) in new[] { (2, 3), (3, 0) })
        {
            Level(level);
            player.Victory();
            Type("Next");
            Assert.Equal(next, SceneManager.GetActiveScene().buildIndex);
        }
        Level(2);
        player.GameOver();
        Type("Restart");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // Restart built a new scene, so the player is read again from Program, not from the field
        // Level set.
        Program.player.GameOver();
        Type("Menu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Level(0);
        Type("Quit");
        Assert.False(Engine.Running);
        // Running is static, so it is set back for later tests.
        Engine.Running = true;
    }

    [Fact]
    public void ConnectingWithNoPhoneLogsTheErrorAndPlayGoesOn()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Level();
        Type("x");
        Type("D");
        Assert.Contains("Error opening = ", log.ToString());
        Assert.Equal(new Vector3(2, -1), Cell);
    }
}
