using System;
using Teltatro.MelsaNex.Help;

// ShowHelp VIEWER_FOLDER/ COLLECTION.qhc, then a keyword or qthelp:// topic a line
class Program
{
	static void Main(string[] args)
	{
		HelpViewerInvoker invoker = new HelpViewerInvoker(args[0]);
		string line;
		while (!string.IsNullOrEmpty(line = Console.ReadLine()))
		{
			bool topic = line.StartsWith("qthelp://");
			if (!invoker.InvokeHelp(args[1], topic ? line : "", topic ? "" : line))
			{
				invoker.ShowErrorMessage();
			}
		}
		HelpViewerInvoker.CloseHelp();
	}
}
