using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game: loads its scene, then runs each typed command and prints the screen after it.
GameScene.Register();
SceneManager.LoadScene(GameScene.Name);
Engine.Frame();
Console.WriteLine(GameScene.ScreenLine());
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
    Console.WriteLine(GameScene.Run(line) ? GameScene.ScreenLine() : GameScene.Usage);
