/*
 * Builds, loads and forwards calls to a proxy library compiled at run time. The static constructor
 * finds the proxy DLL beside this assembly and a template beside the host executable. It rebuilds
 * the DLL from the template when needed, then loads it by reflection and caches one proxy instance
 * and four of its methods in static fields. Each public instance method invokes one cached method
 * on that single shared proxy.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;

namespace Subassembly
{
	internal class Via_ferrocarril_Simple
	{
		private static object _subassemblyProxy;
		private static MethodInfo _DrawMethod;
		private static MethodInfo _GetLogicalNamesMethod;
		private static MethodInfo _GetInputParametersMethod;
		private static MethodInfo _GetOutputParametersMethod;

		static Via_ferrocarril_Simple()
		{
			string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string proxyDllPath = Path.Combine(assemblyFolder, "a32a12f88cee4349bd78618ecce762bf_Proxy.dll");
			string applicationFolder = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			string templatePath = Path.Combine(applicationFolder, "ProxyDllTemplate.tpl");

			// A missing DLL always triggers a rebuild. If both files exist, the DLL is rebuilt
			// only when it is older than the template, so a template edited after the DLL was
			// built triggers one. If the DLL exists but the template does not, the constructor
			// returns early.
			bool rebuild = false;
			if (!File.Exists(proxyDllPath))
			{
				rebuild = true;
			}
			else if (File.Exists(templatePath))
			{
				DateTime proxyTime = File.GetLastWriteTime(proxyDllPath);
				DateTime templateTime = File.GetLastWriteTime(templatePath);
				if (proxyTime < templateTime)
				{
					rebuild = true;
				}
			}
			else
			{
				// Returning here skips InitializeMethods, so all static fields stay null.
				return;
			}

			if (rebuild)
			{
				string template = File.ReadAllText(templatePath);
				string source = template.Replace("%SubassemblyClassName_Proxy%", "Via_ferrocarril_Simple");
				source = source.Replace("%XamlFileName_Proxy%", "a32a12f88cee4349bd78618ecce762bf");
				source = source.Replace("%Version_Proxy%", "13.5.131.0");
				string[] references = new string[]
				{
					"System.Windows.Forms.dll",
					"Microsoft.CSharp.dll",
					"System.dll"
				};
				// The old DLL is deleted before compiling so the new build is written to the same
				// path.
				if (File.Exists(proxyDllPath))
				{
					File.Delete(proxyDllPath);
				}
				CompileCodes(source, references, proxyDllPath);
			}

			InitializeMethods(proxyDllPath);
		}

		private static void InitializeMethods(string dllFile)
		{
			try
			{
				Assembly proxyAssembly = Assembly.LoadFrom(dllFile);
				// Passing true makes a missing type throw, and the catch below then leaves every
				// field after the failing step unset.
				Type proxyType = proxyAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.Via_ferrocarril_Simple", true);
				_DrawMethod = proxyType.GetMethod("Draw");
				_GetLogicalNamesMethod = proxyType.GetMethod("GetLogicalNames");
				_GetInputParametersMethod = proxyType.GetMethod("GetInputParameters");
				_GetOutputParametersMethod = proxyType.GetMethod("GetOutputParameters");
				_subassemblyProxy = Activator.CreateInstance(proxyType);
			}
			catch (Exception)
			{
			}
		}

		private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
		{
			// The third argument requests debug information, and GenerateExecutable set to false
			// produces a library.
			CompilerParameters parameters = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
			parameters.GenerateExecutable = false;
			using (CSharpCodeProvider provider = new CSharpCodeProvider())
			{
				CompilerResults results = provider.CompileAssemblyFromSource(parameters, new string[] { sourceCodes });
				if (results.Errors.HasErrors)
				{
					StringBuilder errors = new StringBuilder();
					foreach (CompilerError error in results.Errors)
					{
						errors.AppendLine(error.ToString());
					}
					// Because this runs inside the static constructor, the exception reaches
					// callers wrapped in a TypeInitializationException.
					throw new ApplicationException("Failed to compile assembly from source!" + errors.ToString());
				}
			}
		}

		//Declaration operation method
		public void GetLogicalNames()
		{
			// No arguments are passed, and any return value from the proxy is discarded, as in the
			// three methods below.
			_GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
		}

		public void GetInputParameters()
		{
			_GetInputParametersMethod.Invoke(_subassemblyProxy, null);
		}

		public void GetOutputParameters()
		{
			_GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
		}

		public void Draw()
		{
			_DrawMethod.Invoke(_subassemblyProxy, null);
		}
	}
}
