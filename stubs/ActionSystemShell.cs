// Stand-in for the maker's agent action system (ActionSystemShell): it keeps the two lookups that
// map guids to scene objects and back; no agents act here.
using System;
using UnityEngine;

namespace ActionSystemShell
{
    public class AgentSystemMaster
    {
        public static readonly AgentSystemMaster singleton = new AgentSystemMaster();

        public Func<string, GameObject> FindObject { get; private set; }
        public Func<GameObject, string> FindGuid { get; private set; }

        public void Init(Func<string, GameObject> findObject, Func<GameObject, string> findGuid)
        {
            FindObject = findObject;
            FindGuid = findGuid;
        }
    }
}
