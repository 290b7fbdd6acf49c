using UnityEngine;
using ModuleTestPlugin;
using System.Xml;

public class Config
{

	public static string HDAvatarPluginStyleFile = "/HDAvatarPlugin/HDAvatarPlugin.xml";

	/// <summary>
	/// Reads the Style of the style file under streamingAssetsPath; "Realistic" when it gives none
	/// or cannot be read.
	/// </summary>
	public static string GetHDAvatarPluginStyle()
	{
		XmlDocument xmlDoc = new XmlDocument();
		try
		{
			xmlDoc.Load(Application.streamingAssetsPath + HDAvatarPluginStyleFile);
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex);
		}
		XmlNode style = xmlDoc.SelectSingleNode("LoginInfo/*/@Style");
		return style == null || style.Value.Length == 0 ? "Realistic" : style.Value;
	}
}
