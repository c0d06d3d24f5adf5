using System;
using UnityEngine;

for (int i = 0; i + 1 < args.Length; i++)
	if (args[i] == "--seed")
		UnityEngine.Random.InitState(int.Parse(args[i + 1]));

Host.BuildScene();
string line;
while ((line = Console.ReadLine()) != null)
	if (line.Trim().Length > 0 && !Host.Run(line))
		Console.WriteLine("unknown command: " + line.Trim() + " (frames N, tap, swipe left|right, key left|right, click NAME, screen)");
