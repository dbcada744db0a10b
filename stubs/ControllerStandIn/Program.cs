// Stand-in for the controller device: starts ControllerServer on 127.0.0.1.
// dotnet run --project stubs/ControllerStandIn -- <port> [productType] [firmwareMajor] [firmwareMinor] [firmwareRevision]
// Defaults: product type 0 (TCX2 40863), firmware 1.7 R0. The program's IP box then takes 127.0.0.1:<port>.
using ControllerStandIn;

if (args.Length < 1 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: ControllerStandIn <port> [productType] [firmwareMajor] [firmwareMinor] [firmwareRevision]");
    return 1;
}
int[] numbers = { 0, 1, 7, 0 };
for (int i = 1; i < args.Length && i <= numbers.Length; i++)
    numbers[i - 1] = int.Parse(args[i]);

var server = new ControllerServer(numbers[0], numbers[1], numbers[2], numbers[3]);
port = server.Start(port);
Console.WriteLine($"Controller stand-in (product type {numbers[0]}, firmware {numbers[1]}.{numbers[2]} R{numbers[3]}) on 127.0.0.1:{port}; Ctrl+C ends it.");
Thread.Sleep(Timeout.Infinite);
return 0;
