/*
 * Runs the verifier end to end by writing small XML settings files into a fresh temporary
 * directory and launching the built assembly through the dotnet host as a separate process. Each
 * test then asserts on the exit code and on the combined stdout and stderr text. WriteSettings
 * builds the input files and Run executes the program; both work against the per-instance
 * directory field.
 */
namespace UppercuTSettingsVerifier.Tests
{
	using System.Diagnostics;
	using System.IO;
	using Xunit;

	public class ProgramTests
	{
		/// <summary>
		/// xUnit creates a new class instance for each test, so each test starts with its own empty
		/// directory.
		/// </summary>
		private readonly string directory = Directory.CreateTempSubdirectory().FullName;

		private void WriteSettings(string fileName, params string[] propertyNames)
		{
			var properties = string.Empty;
			foreach (var name in propertyNames)
			{
				// Only property names vary; for example, names first and second produce
				// <project><property name="first" value="x" /><property name="second" value="x"
				// /></project>.
				properties += string.Format("<property name=\"{0}\" value=\"x\" />", name);
			}

			File.WriteAllText(Path.Combine(this.directory, fileName), string.Format("<project>{0}</project>", properties));
		}

		private static (int ExitCode, string Output) Run(params string[] args)
		{
			var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			// The first argument is the path of the assembly that defines project, which dotnet
			// executes; the test's own arguments follow it.
			startInfo.ArgumentList.Add(typeof(project).Assembly.Location);
			foreach (var arg in args)
			{
				startInfo.ArgumentList.Add(arg);
			}

			using (var process = Process.Start(startInfo))
			{
				// Stderr is read asynchronously while stdout is drained, so a full stderr pipe
				// cannot stall the child; stderr text is appended after stdout.
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEnd() + error.Result;
				process.WaitForExit();
				return (process.ExitCode, output);
			}
		}

		[Fact]
		public void ReportsPropertiesMissingInEitherFile()
		{
			WriteSettings("a.settings", "shared", "onlyInA");
			WriteSettings("b.settings", "shared", "onlyInB");

			var (exitCode, output) = Run(this.directory);

			Assert.Equal(1, exitCode);
			Assert.Contains("ERROR: onlyInA only exists in", output);
			Assert.Contains("ERROR: onlyInB only exists in", output);
			Assert.Contains("Not all is well!", output);
		}

		[Fact]
		public void PassesWhenNamesMatchInAnyOrder()
		{
			WriteSettings("a.settings", "first", "second");
			WriteSettings("b.settings", "second", "first");

			var (exitCode, output) = Run(this.directory);

			Assert.Equal(0, exitCode);
			Assert.Contains("INFO: All the property names are present everywhere", output);
		}

		[Fact]
		public void SingleFileHasNoDiscrepancies()
		{
			WriteSettings("a.settings", "first");

			var (exitCode, output) = Run(this.directory);

			Assert.Equal(0, exitCode);
			Assert.Contains("Only one settings file present, no discrepancies possible.", output);
		}

		[Fact]
		public void RefusesInputItCannotCheck()
		{
			// The checks share one directory, so the no-settings case must run before any file is
			// written below.
			var noArgument = Run();
			Assert.NotEqual(0, noArgument.ExitCode);
			Assert.Contains("Directory to check not present in arguments!", noArgument.Output);

			var twoArguments = Run(this.directory, this.directory);
			Assert.NotEqual(0, twoArguments.ExitCode);
			Assert.Contains("Only one directory can be checked!", twoArguments.Output);

			var noSettings = Run(this.directory);
			Assert.NotEqual(0, noSettings.ExitCode);
			Assert.Contains("No .settings files found", noSettings.Output);

			WriteSettings("a.settings", "first");
			// This duplicate is within b.settings itself and is expected to be reported as
			// duplicate values, not as a mismatch with a.settings.
			WriteSettings("b.settings", "first", "first");
			var repeatedName = Run(this.directory);
			Assert.NotEqual(0, repeatedName.ExitCode);
			Assert.Contains("b.settings contains duplicate values", repeatedName.Output);
		}
	}
}
