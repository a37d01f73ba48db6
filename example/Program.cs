using System;
using System.Globalization;
using System.IO;

// The example host program: `dotnet run --project example -- LEVEL`, then typed commands on standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "Data"));
        Host.Load(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0);
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
            if (!Host.Execute(line)) break;
        return 0;
    }
}
