// Stand-in for the real Visiting Doctors back-end service, which cannot be had here.
// Run: dotnet run --project stubs/Server [--urls http://127.0.0.1:PORT] (default port 5080).
VisitingDoctors.Server.ServerApp.Build(args).Run();
