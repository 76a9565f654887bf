using System;
using System.IO;
using Facebook.Unity;

// Starts the game as the host does, in a fresh state, and drives it with host commands.
public static class Game
{
    public static void Start(params string[] args)
    {
        // Clears static state an earlier test may leave behind, so each start begins logged out,
        // with no ad manager and a fresh social state.
        AdMobManager.m_instance = null;
        FB.LogOut();
        FB.AccountId = null;
        UnityEngine.Social.Reset();
        Program.Start(args);
    }

    // Runs the commands and returns what they printed.
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var command in commands) Program.Execute(command);
        }
        finally
        {
            // Restored in finally, so a throwing command still leaves the real console in place.
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
