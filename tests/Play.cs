using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared steps of the tests: the game started as the example starts it, and typed commands.
/// </summary>
public static class Play
{
    /// <summary>
    /// Starts the game and runs until the Hangar is loaded.
    /// </summary>
    public static void ToHangar()
    {
        Host.Start();
        Run("wait 3");
        Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// From the Hangar's mode selection: the mode toggle on, the desert map, start; then runs
    /// until the countdown is over and the player has control.
    /// </summary>
    public static void ToGame(string modeToggle)
    {
        ToHangar();
        Run("click startGameButton", "toggle " + modeToggle, "click startButton", "wait 7");
    }

    /// <summary>
    /// Runs typed commands as the example does.
    /// </summary>
    public static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Assert.True(Host.Execute(line), line);
        }
    }
}
