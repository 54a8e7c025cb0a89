// Test helper: a fresh game world with a save folder of its own, started and driven as the host does it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	/// <summary>
	/// Each Game gets its own temp folder, so a save written by one test is never read by another.
	/// </summary>
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "stunt-test-" + Guid.NewGuid().ToString("N"));
	HostCommands m_Host;

	public Game()
	{
		// Set before the first Start, so even that start runs against Folder.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
		Start();
	}

	/// <summary>Starts the program (again) over the same save folder: what a process keeps in memory is gone.</summary>
	public void Start()
	{
		// Statics outlive a start within one test process, so each is put back here by hand to act
		// like a new process.
		Engine.Reset();
		DefaultInfo.m_Language = Language.us;
		// m_Instance is non-public and is reached through reflection; renaming it breaks this line
		// only at run time, with a null field.
		typeof(Singleton<GooglePlayManager>).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Facebook.Unity.FB.LogOut();
		Facebook.Unity.FB.m_LoginFails = false;
		m_Host = new HostCommands();
		m_Host.Start();
	}

	/// <summary>Runs host commands; fails on a command error or a script exception.</summary>
	public string Run(params string[] lines)
	{
		// Select runs inside Join, so the commands execute in the given order, each output on its
		// own line.
		string all = string.Join("\n", lines.Select(m_Host.Execute));
		// Both checks are case-sensitive substring tests on all output; any label text holding
		// "exception" fails the test.
		Assert.DoesNotContain("error:", all);
		Assert.DoesNotContain("exception", all);
		return all;
	}

	/// <summary>The value that `get` reads.</summary>
	public string Get(string path)
	{
		string line = Run("get " + path);
		// The value is everything after the first " = ", so a value that itself contains " = " is
		// kept whole.
		return line.Substring(line.IndexOf(" = ") + 3);
	}

	/// <summary>The text of the live labels of that name (under the component of that type, if given).</summary>
	public string[] Labels(string name, string under = "")
	{
		// With no component given, the command is just "labels". Matching on name plus ": " keeps
		// a name that is a prefix of another from matching it.
		return Run(("labels " + under).Trim()).Split('\n').Where(l => l.StartsWith(name + ": "))
			.Select(l => l.Substring(name.Length + 2)).ToArray();
	}

	/// <summary>From the intro into the lobby, with its first frames run.</summary>
	public void EnterLobby()
	{
		// Four seconds runs the intro past its 3 s touch delay before the lobby is loaded.
		Run("seconds 4", "call IntroController LoadLobbyScene", "frames 10", "frames 5");
	}

	public void Dispose()
	{
		// Reset first, so nothing of this world is still running when its folder is removed.
		Engine.Reset();
		if (Directory.Exists(Folder))
			Directory.Delete(Folder, true);
	}
}
