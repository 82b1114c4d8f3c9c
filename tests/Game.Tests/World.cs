using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One engine world a test: Host.Setup resets every object, the static events and the scene list,
// and points the save at a folder of the test's own.
public abstract class World : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "rfr-tests", Guid.NewGuid().ToString("N"));

	protected World()
	{
		Host.Setup(saveDir);
	}

	// Starts the game as the host's Main does.
	protected void Boot()
	{
		Engine.LoadScene(0);
	}

	// Runs typed host commands; returns what they printed.
	protected string Do(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
			Host.Execute(line, output);
		return output.ToString();
	}

	protected string Look()
	{
		return Do("look");
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
