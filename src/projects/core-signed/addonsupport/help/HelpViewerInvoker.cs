/*
 * Starts an external help viewer executable with a collection file and remote control enabled, or
 * brings an already running one to the front. It then sends the viewer a keyword or topic command
 * through its standard input. The process and its open flag are static, so every instance shares
 * one viewer. The Exited handler clears the flag, and CloseHelp kills the process. Failures are
 * stored in errMessage for ShowErrorMessage to display.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;

namespace Teltatro.MelsaNex.Help
{
	public class HelpViewerInvoker
	{
		/// <summary>
		/// Shared by all instances; it is cleared by process_Exited, which fires only because
		/// EnableRaisingEvents is set.
		/// </summary>
		private static bool _processIsOpened = false;
		private static Process _qtAssist;
		public string errMessage;
		private string _viewerPath;

		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		private static extern bool IsIconic(IntPtr hWnd);


		public HelpViewerInvoker(string viewerPath)
		{
			_viewerPath = viewerPath;
		}

		/// <param name="sHelpFile">Path to help file (.qhc)</param>
		public bool InvokeHelp( string sHelpFile, string topicURL, string keyword )
		{
			try
			{
				if (_processIsOpened && _qtAssist != null)
				{
					SetForegroundWindow( _qtAssist.MainWindowHandle );
					if (IsIconic( _qtAssist.MainWindowHandle ))
					{
						// 9 is SW_RESTORE, which un-minimizes the window.
						ShowWindow( _qtAssist.MainWindowHandle, 9 );
					}
				}
				else
				{
					_qtAssist = new Process();

					// The path is concatenated as-is, so viewerPath must end with a directory
					// separator.
					string sQtAssist = _viewerPath + "assistant.exe";

					_qtAssist.EnableRaisingEvents = true;
					_qtAssist.Exited += new EventHandler( process_Exited );
					_qtAssist.StartInfo.FileName = sQtAssist;
					_qtAssist.StartInfo.Arguments = "-collectionfile \"" + sHelpFile + "\" -enableRemoteControl";
					_qtAssist.StartInfo.UseShellExecute = false;
					_qtAssist.StartInfo.RedirectStandardOutput = true;
					_qtAssist.StartInfo.RedirectStandardInput = true;
					_qtAssist.Start();
					_processIsOpened = true;
				}

				StreamWriter sw = _qtAssist.StandardInput;
				
				// A non-empty keyword wins and topicURL is ignored; a null keyword throws here, so
				// the method returns false.
				if(keyword.Length > 0)
				{
					sw.WriteLine("activateKeyword " + SanitizeRemoteArgument(keyword) + ";");
				}
				else
				{
					sw.WriteLine("setSource " + SanitizeRemoteArgument(topicURL) + ";");
				}

			}
			catch( Exception caughtException )
			{
				errMessage = caughtException.Message;
				return false;
			}
			return true;
		}

		private static string SanitizeRemoteArgument( string value )
		{
			if (value == null)
			{
				return null;
			}
			// A semicolon ends each remote command, so these are replaced with spaces to keep one
			// argument a single command, e.g. "a;b" becomes "a b".
			return value.Replace(";", " ").Replace("\r", " ").Replace("\n", " ");
		}

		private static void process_Exited( object sender, System.EventArgs e )
		{
			_processIsOpened = false;
		}

		public static void CloseHelp()
		{
			if (_processIsOpened)
			{
				try
				{
					// Kill can fail if the viewer exits between the flag check and this call.
					_qtAssist.Kill();
				}
				catch (Exception )
				{
					//do nothing. Process has already been exited or killed
				}
			}
		}

		public void ShowErrorMessage()
		{
			MessageBox.Show(errMessage);
		}
		
	}
}
