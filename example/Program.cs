// The host's start: builds the scene, runs the first frame and then plays typed commands, one a
// line, until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameScene scene = GameScene.Build();
        scene.Show();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                scene.Command(line);
            }
            catch (Exception e)
            {
                // Unity logs a script's exception and goes on with the next frame.
                Console.WriteLine("error: " + e.Message);
            }
        }
        Console.WriteLine(Application.quitRequested ? "quit" : "end of input");
    }
}
