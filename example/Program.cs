// The console start: builds the game (or, with "boy", the BoyController scene) and reads commands.
using System;
using System.IO;
using System.Linq;

Host host = new Host(args.Contains("boy"), Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
Console.WriteLine("Ready. Commands: wait S, press, release, key NAME, click OBJECT METHOD [ARG], pause, resume, dialog RESULT, show, quit");
string line;
while((line = Console.ReadLine()) != null && host.Do(line))
{
}
host.Do("quit");
