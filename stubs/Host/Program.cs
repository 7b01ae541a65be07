// Stand-in for the Android phone, which cannot be had here: a console program that loads the app
// and reads a command per line, printing the screen after each one. The device itself is Phone.
using System;
using System.Globalization;
using System.Linq;
using Host;

const string usage = @"Usage: Host [--server URL]
Plays the Android phone that loads the Visiting Doctor app, with a text screen.
  --server URL   the back-end to use (stored as the app's BASE_URL and REPORTS_URL settings);
                 without it the app keeps its own addresses. Settings persist in VD_SETTINGS_FILE.
Commands (N is a number on the screen):
  type N text     type into an entry or editor        tap N | tap text   tap a button, row, link...
  pick N index    choose a picker item (from 0)       date N yyyy-MM-dd  set a date picker
  pull N          pull a list to refresh              back               the device's back button
  menu            open or close the side menu         yes | no           answer the dialog
  action          tap the last toast's action         notify ID          tap a push notification
  screen          print the screen again              quit";

string server = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
    else if (args[i].StartsWith("--server=")) server = args[i].Substring("--server=".Length);
    else
    {
        Console.WriteLine(usage);
        return args[i] == "--help" || args[i] == "-h" ? 0 : 2;
    }
}

Phone.Start(server);
Phone.Settle();
Console.Write(Phone.Render());
while (true)
{
    Console.Write("> ");
    var line = Console.ReadLine();
    if (line == null) break;
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    int Number() => words.Length > 1 && int.TryParse(words[1], out var n) ? n : throw new ArgumentException("Give the item's number.");
    string Rest(int from) => words.Length > from ? words[from] : "";
    try
    {
        switch (words[0].ToLowerInvariant())
        {
            case "quit": case "exit": return 0;
            case "help": Console.WriteLine(usage); continue;
            case "screen": break;
            case "type": Phone.Type(Number(), Rest(2)); break;
            case "tap":
                if (words.Length > 1 && int.TryParse(words[1], out var number)) Phone.Tap(number);
                else Phone.Tap(line.Trim().Substring(3).Trim());
                break;
            case "pick": Phone.Pick(Number(), int.Parse(Rest(2))); break;
            case "date": Phone.SetDate(Number(), DateTime.ParseExact(Rest(2), "yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
            case "pull": Phone.Pull(Number()); break;
            case "back":
                if (!Phone.Back()) Console.WriteLine("[back] nothing handled it at the root: Android would leave the app");
                break;
            case "menu": if (!Phone.Menu()) Console.WriteLine("[menu] this screen has no side menu"); break;
            case "yes": case "no": if (!Phone.Answer(words[0] == "yes")) Console.WriteLine("[dialog] no dialog is waiting"); break;
            case "action": if (!Phone.RunToastAction()) Console.WriteLine("[toast] no toast had an action"); break;
            case "notify": Phone.Notify(Rest(1)); break;
            default: Console.WriteLine("Unknown command; try help."); continue;
        }
    }
    catch (Exception e) when (!(e is OutOfMemoryException))
    {
        Console.WriteLine("[error] " + e.Message);
    }
    if (!Phone.Settle()) Console.WriteLine("(still busy)");
    Console.Write(Phone.Render());
}
return 0;
