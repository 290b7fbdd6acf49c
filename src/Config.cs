using UnityEngine;
using ModuleTestPlugin;

public class Config
{

	public static string HDAvatarPluginStyleFile = "/HDAvatarPlugin/HDAvatarPlugin.xml";

	/// <summary>
	/// Returns a constant and does not read the style file.
	/// </summary>
	public static string GetHDAvatarPluginStyle()
	{
		return "Realistic";
	}
}
