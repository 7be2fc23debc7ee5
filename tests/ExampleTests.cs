/*
 * Runs the whole example program with console output captured, then checks the transcript for each
 * stage from the tutorial level to the next level. Console.Out is restored in finally, so a
 * throwing Main does not leave it redirected for later tests.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheStartPlaysTheTutorialToThePuzzleSolvedAndTheNextLevel()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            Console.SetOut(console);
        }

        string text = output.ToString();
        Assert.Contains("Loaded level: TutorialLevel", text);
        Assert.Contains("subtitles: The night was long. / The boy was not alone.", text);
        Assert.Contains("event: GunHitObject Block", text);
        Assert.Contains("event: JumpOffRope", text);
        Assert.Contains("Puzzle completed: True, the Fear is scared: False", text);
        Assert.Contains("lastCheckpointId = 1", text);
        Assert.Contains("lastCheckpointSafe = true", text);
        Assert.Contains("event: LevelComplete", text);
        // Any exception text in the output fails the test, even if Main itself did not throw.
        Assert.DoesNotContain("Exception", text);
        Assert.EndsWith("> Next level loaded: Title" + Environment.NewLine, text);
        // Reaching the next level clears the saved checkpoint.
        Assert.False(PlayerPrefs.HasKey("lastCheckpointId"));
    }
}
