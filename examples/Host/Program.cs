using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host does the engine's part: it registers each scene's builder, starts in "0. LogIn",
// and runs the frame loop on the commands it reads, one a line, from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        EngineLoop.Do(() => SceneManager.LoadScene(Scenes.LogIn));
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") { break; }
            Commands.Execute(line, Console.Out);
        }
        Console.Out.Flush();
    }
}
