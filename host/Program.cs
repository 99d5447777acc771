// The table host: `dotnet run --project host`, then commands on standard input, one a line (see Table).
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Table.Open();
		string line;
		while (!Application.QQuitRequested && (line = System.Console.ReadLine()) != null)
			Table.Command(line);
	}
}
