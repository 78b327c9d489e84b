// Stand-in for Civil 3D: loads the subassembly and calls the operations named after its path.
using System;
using System.Reflection;

internal class Host
{
	private static void Main(string[] args)
	{
		Type type = Assembly.LoadFrom(args[0]).GetType("Subassembly.Via_ferrocarril_Simple", true);
		object subassembly = Activator.CreateInstance(type);
		for (int i = 1; i < args.Length; i++)
		{
			type.GetMethod(args[i]).Invoke(subassembly, null);
		}
	}
}
