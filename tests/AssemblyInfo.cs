using System;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in's frame loop, time and input are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// No test calls the game's own server: unless a test starts the stand-in, the URL is a closed port here.
static class NoServer
{
	public const string Url = "http://127.0.0.1:9/";

	[ModuleInitializer]
	internal static void Set() { Environment.SetEnvironmentVariable("UBERCOM_SERVER_URL", Url); }
}
