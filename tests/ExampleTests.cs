using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheStartPlaysTheTutorialToAPuzzleSolved()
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
        Assert.Equal(1, PlayerPrefs.GetInt("lastCheckpointId"));
        Assert.Equal("true", PlayerPrefs.GetString("lastCheckpointSafe"));
    }
}
