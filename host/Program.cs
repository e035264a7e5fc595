using System;

// The console start: dotnet run --project host [-- edytor]. Reads typed commands, one a line, and
// prints what the screen would show.
public static class Program
{
    public static void Main(string[] args)
    {
        Console.Write(Host.Uruchom(args.Length > 0 && args[0] == "edytor" ? Host.Edytor : 0));
        string linia;
        while (!UnityEngine.Silnik.Zakonczono && (linia = Console.ReadLine()) != null)
        {
            try { Console.Write(Host.Wykonaj(linia)); }
            catch (Exception e) { Console.WriteLine("Command failed: " + e.Message); }
        }
    }
}
