#:project ../src/IPHelperNET.csproj
// Prints the address of the first adapter of an interface type: dotnet run example/Example.cs IFTYPE [v6]
using IPHelperNET;

uint zoneId = 0;
System.Net.IPAddress ip = CIPHelperNET.GetAdapterAddress(args.Length > 1 && args[1] == "v6", uint.Parse(args[0]), ref zoneId);
System.Console.WriteLine(ip == null ? "no address" : ip + " zone " + zoneId);
