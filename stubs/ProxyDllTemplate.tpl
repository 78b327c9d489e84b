// Stand-in for the ProxyDllTemplate.tpl that Civil 3D keeps beside its program.
using System;

namespace Autodesk.SubassemblyComposer.CivilRuntime
{
	public class %SubassemblyClassName_Proxy%
	{
		private static void Write(string operation)
		{
			Console.WriteLine("%SubassemblyClassName_Proxy% %Version_Proxy%: " + operation + " %XamlFileName_Proxy%.xaml");
		}

		public void GetLogicalNames()
		{
			Write("GetLogicalNames");
		}

		public void GetInputParameters()
		{
			Write("GetInputParameters");
		}

		public void GetOutputParameters()
		{
			Write("GetOutputParameters");
		}

		public void Draw()
		{
			Write("Draw");
		}
	}
}
