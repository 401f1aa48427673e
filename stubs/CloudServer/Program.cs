/*
 * Stand-in for the cloud service that Alnoto.HttpApi calls, which can't be had here. Starts the
 * stand-in on 127.0.0.1 at the port given as the first argument (5080 when none is given):
 *   dotnet run --project stubs/CloudServer -- 5080
 */
CloudServer.CloudServerHost.Create(args.Length > 0 ? int.Parse(args[0]) : 5080).Run();
