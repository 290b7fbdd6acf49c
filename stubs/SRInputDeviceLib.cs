// Stand-in for the maker's input device library (SRInputDeviceLib): the master controller keeps the
// name of its config; there is no device here.
namespace SRInputDeviceLib
{
    public static class SRVLInputManager
    {
        public static readonly SRMasterControllerInput MasterControllerInput = new SRMasterControllerInput();
    }

    public class SRMasterControllerInput
    {
        public string ConfigFile { get; private set; }

        public void InitConfig(string file)
        {
            ConfigFile = file;
        }
    }
}
