// Stands in for the Unity player: loads the first scene, then runs the commands read from standard input, one a line.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

string scene = "Scene1", data = "PlayerData";
for (int i = 0; i < args.Length; i++) {
	if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
	else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
	else {
		Console.Error.WriteLine("usage: Player [--scene SceneN] [--data DIR]");
		return 2;
	}
}

// The game's assembly, where the layouts' component types are; nothing here names one of its types.
Assembly.Load("Assembly-CSharp");
Engine.Reset(Path.GetFullPath(data));
Engine.Start(scene);
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
	line = line.Trim();
	if (line.Length == 0) continue;
	Console.WriteLine("> " + line);
	if (line == "quit") break;
	Engine.Command(line);
}
return 0;
