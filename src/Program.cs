/*
 * Runs frmstart with the command-line arguments until that form closes.
 */
using System;
using System.Windows.Forms;

namespace netmasup
{
	static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new frmstart(args));
		}
	}
}
