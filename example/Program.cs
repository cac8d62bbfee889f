/*
 * The host: builds the engine world, starts the game, builds and shows the kitchen, then runs one
 * frame per line of standard input. A line names the buttons held during that frame and the axes
 * set for it (e.g. "MoveVertical=1 LeftClick"); buttons and axes not named are released or zeroed.
 * The game's log goes to standard output, followed by the player's position each frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

Game.Start();
Player player = KitchenScene.Build();
KitchenScene.BuildSushi();
Game.HandleKitchenSceneLoaded();
Game.HandleKitchenSceneShown();

var held = new HashSet<string>();
var axes = new HashSet<string>();
int frame = 0;
string line;
while ((line = Console.ReadLine()) != null)
{
    var buttons = new HashSet<string>();
    var setAxes = new HashSet<string>();
    foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        string[] parts = token.Split('=');
        if (parts.Length == 2)
        {
            EngineHost.SetAxis(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
            setAxes.Add(parts[0]);
        }
        else
        {
            buttons.Add(token);
        }
    }

    foreach (string axis in axes.Except(setAxes))
        EngineHost.SetAxis(axis, 0f);
    foreach (string button in buttons.Except(held))
        EngineHost.Press(button);
    foreach (string button in held.Except(buttons))
        EngineHost.Release(button);
    held = buttons;
    axes = setAxes;

    EngineHost.Frame();
    Console.WriteLine($"frame {++frame}: player at {player.transform.position}");
}

Game.HandleLeavingKitchenGame();
