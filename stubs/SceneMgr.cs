// Stand-in for the maker's scene engine (SceneMgr): not the engine, only scenes whose nodes are
// plain GameObjects named by their resource guid, loaded when the resource folder that ResTransfer
// stands in for holds that guid.
using System;
using System.Collections.Generic;
using ResTransfer;
using UnityEngine;

namespace SceneMgr
{
    public enum SceneNodeType
    {
        Link3DP,
        Animal,
        Character,
        VoxelTerrain,
        Environment,
        Model,
        UnityScene
    }

    public enum LoadMode
    {
        ADDITIVE
    }

    public class SceneNodeDescriptor
    {
        public string Guid;
        public GameObject RealObject;

        internal readonly List<SceneNodeDescriptor> children = new List<SceneNodeDescriptor>();

        public SceneNodeDescriptor GetSceneNode(string guid)
        {
            return children.Find(n => n.Guid == guid);
        }
    }

    public class Scene
    {
        public SceneNodeDescriptor Root = new SceneNodeDescriptor { Guid = System.Guid.NewGuid().ToString(), RealObject = new GameObject("Scene") };

        /// <summary>
        /// An available resource becomes a node with a guid of its own under Root; the callback
        /// gets it and true, else null and false.
        /// </summary>
        public void CreateSceneNode(string guid, SceneNodeType type, Action<SceneNodeDescriptor, bool> callback, object parent, object userData, object[] param)
        {
            Debug.Log("SceneMgr.CreateSceneNode " + guid + " " + type + " " + string.Join(",", param ?? new object[0]));
            if (!ResTransferCompontent.Instance.Holds(guid))
            {
                callback(null, false);
                return;
            }
            SceneNodeDescriptor node = new SceneNodeDescriptor { Guid = System.Guid.NewGuid().ToString(), RealObject = new GameObject(guid) };
            node.RealObject.transform.parent = Root.RealObject.transform;
            Root.children.Add(node);
            callback(node, true);
        }

        public void Load(string guid, LoadMode mode, Action<Scene, bool> callback, object userData)
        {
            bool available = ResTransferCompontent.Instance.Holds(guid);
            callback(available ? this : null, available);
        }

        public void DeleteSceneNode(string guid)
        {
            Delete(Root.GetSceneNode(guid));
        }

        public void DeleteSceneNode(GameObject obj)
        {
            Delete(Root.children.Find(n => n.RealObject == obj));
        }

        void Delete(SceneNodeDescriptor node)
        {
            if (node != null)
            {
                Root.children.Remove(node);
                GameObject.Destroy(node.RealObject);
            }
        }
    }

    public class SceneManager
    {
        public static SceneManager Instance { get; } = new SceneManager();

        public Scene DefaultScene { get; private set; }

        public Scene CreateScene(bool isDefault)
        {
            Scene scene = new Scene();
            if (isDefault)
            {
                DefaultScene = scene;
            }
            return scene;
        }

        public SceneNodeDescriptor FindSceneNode(GameObject obj)
        {
            return DefaultScene?.Root.children.Find(n => n.RealObject == obj);
        }
    }

    public class ScenePlayer
    {
        public static ScenePlayer Instance { get; } = new ScenePlayer();

        /// <summary>
        /// Nothing is animated or rendered here.
        /// </summary>
        public void Play()
        {
        }
    }
}
