// The start: plays the host's part (the engine and the player). It loads the menu, presses Next until
// the game scene runs, leaves the tutorial, then holds the joystick forward for about ten seconds,
// jumps once, and prints once a second what changed.
using System;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("menu");
        Host.Frame();
        Console.WriteLine("scene " + SceneManagement() + ", state " + GameManager.Instance.state);
        while (SceneManagement() != "game")
        {
            var panel = GameManager.Instance.panels.First(p => p.state == GameManager.Instance.state);
            panel.gameObjects[0].GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            Console.WriteLine("Next: scene " + SceneManagement() + ", state " + GameManager.Instance.state);
        }
        Host.Frame();
        Console.WriteLine("state " + GameManager.Instance.state);
        GameManager.Instance.ExitTutorial();

        var player = Player.Instance;
        var health = player.GetAbility<Health>();
        var endurance = player.GetAbility<Endurance>();
        player.Joystick = new Vector2(0, 1);
        string last = null;
        for (int second = 1; second <= 10; second++)
        {
            Host.Run(0.5f);
            if (second == 2) { player.GetAbility<LongJumpAbility>().jumpButton.onClick.Invoke(); }
            Host.Run(0.5f);
            var spawned = GamePrefabs.Instance.items.Sum(item => item.container != null ? item.container.childCount : 0);
            var line = string.Format("state {0}, money {1}, player at {2}, health {3:0}, endurance {4:0.0}, spawned items {5}",
                GameManager.Instance.state, GameManager.Instance.scores, player.transform.position, health.Value, endurance.Value, spawned);
            if (line != last) { Console.WriteLine(second + "s: " + line); }
            last = line;
        }
    }

    static string SceneManagement()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }
}
