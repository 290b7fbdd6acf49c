/*
 * Builder variant for node-mode playback. Each Instantiate starts the scene player, deletes every
 * child under the default scene's root, then creates the next id as one scene node without moving
 * it. The LoadResult it broadcasts has nodemode set, and holds an object only for types other than
 * UnityScene. Failures and id removal follow the same rules as BaseResBuilder.Instantiate.
 */
using System;
using ModuleTestPlugin;
using ResPlayerPlugin;
using SceneMgr;
using UnityEngine;

namespace ResPlayerPlugin
{
    public class ScenePlayResBuilder : BaseResBuilder
    {
        public ScenePlayResBuilder(Scene scene, BaseResInfo info,SceneNodeType type) :base(scene,info,type)
        {
            
        }

        public override IAsyncOperation Instantiate()
        {
            if (resInfo == null || curScene == null)
            {
                return null;
            }

            AsyncOperation operation = new AsyncOperation();

            string resId = resInfo.GetNext();
            if (resId == null)
            {
                return null;
            }

            LoadResult loadResult = null;

            try
            {
                DateTime startTime = System.DateTime.Now;

                // Started before the node is created, unlike the base Link3DP path, where the
                // player starts only after a successful load.
                SceneMgr.ScenePlayer.Instance.Play();
                object[] param = null;
                if (type == SceneNodeType.Character)
                {
                    // Same lod parameter as the base builder; a missing extra[0], or one that is
                    // not a number, ends in the catch.
                    param = new object[] { false, Int32.Parse(resInfo.extra[0].ToString()), false };
                }


                // With no DefaultScene or Root there is nothing to clear, and the node is still
                // created.
                if (SceneMgr.SceneManager.Instance.DefaultScene?.Root != null)
                foreach (UnityEngine.Transform ob in SceneMgr.SceneManager.Instance.DefaultScene?.Root?.RealObject.transform)
                {
                    // Each child of the root is deleted by its GameObject before the new node is
                    // requested.
                    SceneMgr.SceneManager.Instance.DefaultScene.DeleteSceneNode(ob.gameObject);
                }
                

            // No random placement here; the node keeps the position the scene gives it.
            this.curScene.CreateSceneNode(resId, type, (SceneNodeDescriptor node, bool isSuccess) => {
                        loadResult = new LoadResult();
                        if (isSuccess && node != null)
                        {
                            this.sceneNodeId = node.Guid;
                            if (type != SceneNodeType.UnityScene)
                            {
                                GameObject go = node.RealObject;

                                loadResult.ob = go;
                            }

                            Debug.Log("CreateSceneNode Success Guid:" + resId);
                        }
                        else
                        {
                            Debug.LogError("CreateSceneNode Failed Guid:" + resId);
                            resInfo.Remove(resId);
                        }
                        DateTime endTime = System.DateTime.Now;
                        loadResult.interval = ExecDateDiff(startTime, endTime);
                        loadResult.result = isSuccess.ToString();
                        loadResult.type = type;
                        // For Link3DP results, this sends the result to DlgModuleTest's 3DP node
                        // widgets instead of the whole-scene ones.
                        loadResult.nodemode = true;

                        operation.isDone = true;
                        MessageHelper.BroadcastMsg("ResLoadFinish", new object[] { loadResult });
                    }, null, null,param);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                // Drops the id just served and completes the operation, so nothing polling it
                // waits forever.
                resInfo.RemoveCurrent();
                operation.isDone = true;
            }

            return operation;
        }
    }
}
