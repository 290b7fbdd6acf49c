// Stand-in for the maker's input event system (SRInputEventSystemLib): named axes whose values the
// host sets in the device's place, read once an input system has started.
using System.Collections.Generic;

namespace SRInputEventSystemLib
{
    public static class SREventFacade
    {
        public static readonly SRPlaybackInputModule PlaybackInputModule = new SRPlaybackInputModule();
        public static readonly SRAxisManager axisManager = new SRAxisManager();
    }

    public class SRPlaybackInputModule
    {
        public string System { get; private set; }

        public void StartSystem(string name, string arg)
        {
            System = name;
        }
    }

    public class SRAxisManager
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public string ConfigFile { get; private set; }

        public void InitConfig(string file)
        {
            ConfigFile = file;
        }

        public void SetAxis(string name, float value)
        {
            values[name] = value;
        }

        public float GetAxis(string name)
        {
            float value;
            return SREventFacade.PlaybackInputModule.System != null && values.TryGetValue(name, out value) ? value : 0;
        }
    }
}
