// Stand-in for the phone: launches the app on a pictures folder, then takes one command a line
// (tap NAME, select NAME INDEX, back, launch, agent, provider off, quit) and shows the screen after each.
using System;
using WindowsPhone;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project stubs/PhoneHost -- <pictures folder>");
    return 2;
}
Device.Start("DynamicWallpaper", args[0]);
Console.Write(Device.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() == "")
        continue;
    Console.WriteLine("> " + line);
    try
    {
        Device.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("! " + e.Message);
    }
    Console.Write(Device.Screen());
}
return 0;
