using UnityEngine;
using ModuleTestPlugin;
using System.Xml;

public class Config
{

	public static string HDAvatarPluginStyleFile = "/HDAvatarPlugin/HDAvatarPlugin.xml";

	/// <summary>
	/// Reads the Style of the style file under streamingAssetsPath; "Realistic" when it gives none.
	/// </summary>
	public static string GetHDAvatarPluginStyle()
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load(Application.streamingAssetsPath + HDAvatarPluginStyleFile);
		XmlNode style = xmlDoc.SelectSingleNode("LoginInfo/*/@Style");
		return style == null || style.Value.Length == 0 ? "Realistic" : style.Value;
	}
}
