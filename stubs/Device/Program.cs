// Stand-in for the phone: starts the app's launcher activity and shows its screens as text. After
// pending work settles it prints the screen; it reads commands from standard input:
// N (tap or toggle item N), N TEXT (type into an entry, set a slider, pick a picker item), back,
// refresh (pull to refresh), an empty line (print again), quit. Disabled views take none of these;
// a URI that the app opens is printed as "-- opened: URI --".
using System;
using Android.OS;
using Device;
using Xamarin.Forms;

Android.App.Activity.Launch(typeof(IXMETO.Droid.MainActivity).Assembly);
while (true)
{
    Looper.MainLooper.RunUntilIdle();
    // A phone shows the browser or the store for each URI that the app opened.
    foreach (string uri in Android.App.Activity.StartedUris)
    {
        Console.WriteLine("-- opened: " + uri + " --");
    }
    Android.App.Activity.StartedUris.Clear();
    Screen screen = Screen.Read();
    Console.WriteLine(screen);
    Console.Write("> ");
    string command = Console.ReadLine();
    if (command == null || command.Trim() == "quit")
    {
        break;
    }
    command = command.Trim();
    if (Console.IsInputRedirected)
    {
        Console.WriteLine(command);
    }
    try
    {
        if (command == "back")
        {
            if (Android.App.AlertDialog.Open != null)
            {
                Android.App.AlertDialog.Open.Dismiss();
            }
            else if (!Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed())
            {
                // Back on the first page closes the app.
                break;
            }
        }
        else if (command == "refresh")
        {
            screen.Refresh?.Invoke();
        }
        else if (command.Length > 0)
        {
            string[] parts = command.Split(' ', 2);
            screen.Items[int.Parse(parts[0]) - 1].Act(parts.Length > 1 ? parts[1] : null);
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
    {
        Console.WriteLine("? " + command);
    }
}
