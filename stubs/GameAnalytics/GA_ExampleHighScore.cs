// Stand-in for the GameAnalytics SDK's example high-score class: game over is sent as a design event.
using UnityEngine;

public class GA_ExampleHighScore
{
    // The event's value is the x of the position where the ball hit the floor.
    public static void GameOver(Vector3 position)
    {
        GA.API.Design.NewEvent("GameOver", position.x);
    }
}
