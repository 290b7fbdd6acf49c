// Stand-in for the maker's resource transfer client (ResTransfer) and the resource server behind
// it: the folder given to Init holds the downloaded resources, one file named by each guid.
using System.IO;

namespace ResTransfer
{
    public class ResTransferCompontent
    {
        public static ResTransferCompontent Instance { get; } = new ResTransferCompontent();

        string root;

        public void Init(string root, UserCenter.UcMacToken token)
        {
            this.root = root;
        }

        public bool Holds(string guid)
        {
            return root != null && File.Exists(Path.Combine(root, guid));
        }
    }
}
