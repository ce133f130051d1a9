// The start: builds the kitchen scene and plays it from commands typed on standard input, one a
// line (see README.md); the end of input ends the program.
using System;

Player.Start(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
string line;
while ((line = Console.ReadLine()) != null) Player.Run(line.Trim());
