using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fenvetra.AdStation.Tests
{
	/// <summary>
	/// Runs test code inside an ASP.NET application domain made for a temporary copy of web/,
	/// so that the library finds HttpContext.Current, its cache and ~/Fenvetra.AdStation.config.
	/// </summary>
	public class Site : MarshalByRefObject
	{
		/// <summary>
		/// Created on first use and kept for the whole run. One application domain serves every
		/// test, so saved settings carry over between tests.
		/// </summary>
		private static Site host;

		/// <summary>The started site (scripts/start); ADSTATION_URL may point elsewhere on this machine.</summary>
		public static readonly string Url = Environment.GetEnvironmentVariable("ADSTATION_URL") ?? "http://127.0.0.1/";

		public static void Run(Action test)
		{
			Call(test, null);
		}

		/// <summary>Runs a test step that takes a value of the test and hands one back.</summary>
		public static string Run(Func<string, string> test, string argument)
		{
			return Call(test, new object[] { argument });
		}

		/// <summary>
		/// Invoke hands back the step's result and the text of any exception. A failure is thrown
		/// again here as a plain Exception holding that text, so the inner stack trace shows in the
		/// test output.
		/// </summary>
		private static string Call(Delegate test, object[] arguments)
		{
			string[] result = Host.Invoke(test, arguments);
			if(result[1] != null) throw new Exception(result[1]);
			return result[0];
		}

		/// <summary>The web/ folder of the checkout.</summary>
		public static string WebRoot
		{
			get
			{
				// Walks up from the test binaries until a folder holds
				// web/Fenvetra.AdStation.config.
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while(!File.Exists(Path.Combine(dir.FullName, "web", "Fenvetra.AdStation.config"))) dir = dir.Parent;
				return Path.Combine(dir.FullName, "web");
			}
		}

		private static Site Host
		{
			get
			{
				if(host == null)
				{
					// A fresh copy in the temp folder, so settings the tests save never touch the
					// checkout.
					string root = Path.Combine(Path.GetTempPath(), "adstation-" + Guid.NewGuid().ToString("N"));
					Copy(WebRoot, root);
					Directory.CreateDirectory(Path.Combine(root, "bin"));
					// The host domain loads Site and the libraries from bin, so the test build's
					// assemblies are copied there.
					foreach(string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
						File.Copy(dll, Path.Combine(root, "bin", Path.GetFileName(dll)), true);
					host = (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", root);
				}
				return host;
			}
		}

		private static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach(string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			// The checkout's bin is left out, and the test build's assemblies fill it instead.
			foreach(string dir in Directory.GetDirectories(from))
				if(Path.GetFileName(dir) != "bin") Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
		}

		public string[] Invoke(Delegate test, object[] arguments)
		{
			// Saved because a step may switch culture with UseDecimalComma. It is put back in
			// finally.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				// Each step gets its own HttpContext, so cookies and the current user never carry
				// from one step to the next.
				HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", new StringWriter()));
				// A step that is an Action returns null, which the cast passes through.
				return new string[] { (string)test.DynamicInvoke(arguments), null };
			}
			catch(TargetInvocationException e)
			{
				// DynamicInvoke wraps the step's exception. Only its text crosses back, not the
				// exception object.
				return new string[] { null, e.InnerException.ToString() };
			}
			finally
			{
				HttpContext.Current = null;
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		/// <summary>Runs the rest of a test step under a culture that writes a decimal comma.</summary>
		public static void UseDecimalComma()
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		}

		/// <summary>A name no earlier run has used.</summary>
		public static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the remote host alive however long the run lasts.
			return null;
		}
	}
}
