/*
 * Tests start the viewer through the invoker against an empty temporary collection file, then poll
 * the log the viewer is expected to write beside it at qhc + ".log". Each assertion compares its
 * start arguments and the commands received. Dispose closes the viewer after every test and waits
 * until the invoker's static open flag clears, so later tests start a fresh process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Teltatro.MelsaNex.Help;
using Xunit;

public class HelpViewerInvokerTests : IDisposable
{
	string qhc = Path.GetTempFileName();
	HelpViewerInvoker invoker = new HelpViewerInvoker(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../viewer/"));
	string Start => "-collectionfile " + qhc + " -enableRemoteControl";

	/// <summary>
	/// Polls every 50 ms for at most 99 tries, about five seconds, and returns silently on timeout
	/// so the following assertion reports the failure.
	/// </summary>
	static void Wait(Func<bool> done)
	{
		for (int i = 0; i < 99 && !done(); i++)
		{
			Thread.Sleep(50);
		}
	}

	string[] Log(int lines)
	{
		Wait(() => File.Exists(qhc + ".log") && File.ReadAllLines(qhc + ".log").Length >= lines);
		return File.ReadAllLines(qhc + ".log");
	}

	public void Dispose()
	{
		HelpViewerInvoker.CloseHelp();
		FieldInfo opened = typeof(HelpViewerInvoker).GetField("_processIsOpened", BindingFlags.NonPublic | BindingFlags.Static);
		Wait(() => !(bool)opened.GetValue(null));
	}

	[Fact]
	public void ShowsKeyword()
	{
		// The expected line turns the semicolon and newline in "a;b\nc" into spaces, and uses the
		// keyword rather than the given topic.
		Assert.True(invoker.InvokeHelp(qhc, "qthelp://t/a.html", "a;b\nc"));
		Assert.Equal(new[] { Start, "activateKeyword a b c;" }, Log(2));
	}

	[Fact]
	public void ShowsTopic()
	{
		Assert.True(invoker.InvokeHelp(qhc, "qthelp://t/a.html", ""));
		Assert.Equal(new[] { Start, "setSource qthelp://t/a.html;" }, Log(2));
	}

	[Fact]
	public void ShowsInOpenViewer()
	{
		invoker.InvokeHelp(qhc, "", "a");
		Assert.True(invoker.InvokeHelp(qhc, "", "b"));
		Assert.Equal(new[] { Start, "activateKeyword a;", "activateKeyword b;" }, Log(3));
	}

	[Fact]
	public void ClosesHelp()
	{
		invoker.InvokeHelp(qhc, "", "a");
		Log(2);
		// Closing mid-test makes the next call start a new viewer, so the start line appears
		// twice.
		Dispose();
		invoker.InvokeHelp(qhc, "", "b");
		Assert.True(invoker.InvokeHelp(qhc, "", "c"));
		Assert.Equal(new[] { Start, "activateKeyword a;", Start, "activateKeyword b;", "activateKeyword c;" }, Log(5));
	}

	[Fact]
	public void ReportsFailure()
	{
		invoker = new HelpViewerInvoker("/none/");
		Assert.False(invoker.InvokeHelp(qhc, "", "a"));
		Assert.NotEmpty(invoker.errMessage);
	}
}
