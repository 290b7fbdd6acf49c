/*
 * Loads one resource per Instantiate call from a BaseResInfo into a Scene and reports it through
 * an AsyncOperation and a "ResLoadFinish" broadcast carrying a LoadResult. Ids are served
 * round-robin by BaseResInfo.GetNext. Link3DP ids load as additive scenes; other types load as
 * scene nodes, most of them placed at a random local position. A failed load removes its id so
 * later rounds skip it, and Destroy deletes the last node created.
 */
using System;
using ModuleTestPlugin;
using ResPlayerPlugin;
using SceneMgr;
using UnityEngine;

namespace ResPlayerPlugin
{
    public class BaseResBuilder
    {
        protected Scene curScene;
        protected BaseResInfo resInfo;
        protected int curIndex;
        /// <summary>
        /// Guid of the last node created on the scene-node path; Destroy uses it, and the Link3DP
        /// path never sets it.
        /// </summary>
        protected string sceneNodeId;

	    protected SceneNodeType type;

        // One generator for all builders, so loads in the same clock tick get different positions.
        static System.Random ran = new System.Random();

        public BaseResBuilder(Scene scene, BaseResInfo info,SceneNodeType type)
        {
            this.curScene = scene;
            this.resInfo = info;
            this.type = type;
        }

        /// <summary>
        /// Returns the absolute difference in milliseconds as text, whatever the argument order;
        /// e.g. a start and end 250 ms apart give "250".
        /// </summary>
        public static String ExecDateDiff(DateTime dateBegin, DateTime dateEnd)
        {
            TimeSpan bts = new TimeSpan(dateBegin.Ticks);
            TimeSpan ets = new TimeSpan(dateEnd.Ticks);
            TimeSpan ts =bts.Subtract(ets).Duration();
            string dateDiff = ts.TotalMilliseconds.ToString(); 
            return dateDiff;
        }

        /// <summary>
        /// Returns null when there is no info, scene or id; otherwise returns an operation whose
        /// isDone is set by the load callback, or at once if starting the load throws.
        /// </summary>
        public virtual IAsyncOperation Instantiate()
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
                if (type== SceneNodeType.Link3DP)
                {
                    // On success the scene player starts and the input configs load from the named
                    // JSON files; this result carries no object.
                    this.curScene.Load(resId, LoadMode.ADDITIVE, (scene, isSuccess) => {
                        if (isSuccess && scene!=null)
                        {
                            SceneMgr.ScenePlayer.Instance.Play();

                            SRInputDeviceLib.SRVLInputManager.MasterControllerInput.InitConfig("masterinfo.json");
                            SRInputEventSystemLib.SREventFacade.axisManager.InitConfig("axisinfo.json");

                            Debug.Log("curScene Load Guid:" + resId);
                        }
                        else
                        {
                            Debug.LogError("curScene Load Failed Guid:" + resId);
                            // Removes by value, since GetNext may have served further ids before
                            // this callback runs.
                            resInfo.Remove(resId);
                        }

                        DateTime endTime = System.DateTime.Now;
                        loadResult = new LoadResult();
                        loadResult.interval = ExecDateDiff(startTime, endTime);
                        loadResult.result = isSuccess.ToString();
                        loadResult.type = type;

                        operation.isDone = true;
                        MessageHelper.BroadcastMsg("ResLoadFinish", new object[] { loadResult });

                    }, null);
                }
                else
                {
                    object[] param = null;
                    if (type == SceneNodeType.Character)
                    {
                        // Character nodes take the lod from extra[0]; an empty extra or an entry
                        // that is not a number throws here and ends in the catch.
                        param = new object[] { false,Int32.Parse(resInfo.extra[0].ToString()),false };
                    }
                

                    this.curScene.CreateSceneNode(resId, type, (SceneNodeDescriptor node, bool isSuccess) => {
                        loadResult = new LoadResult();
                        if (isSuccess && node != null)
                        {
                            this.sceneNodeId = node.Guid;

                            GameObject go = node.RealObject;

                            if (type != SceneNodeType.UnityScene)
                            {
                                // Terrain and Unity scenes keep their own placement. Other objects
                                // get a local position from ran: x in -8.0..7.9, y in 1.5..2.9, z
                                // in -3.0..-0.1, since Next's upper bound is exclusive and the
                                // value is divided by 10. They are also turned 180° about Y.
                                if (go != null && go.transform != null && type!= SceneNodeType.VoxelTerrain)
                                {
                                    float x = (float)ran.Next(-80, 80) / 10;
                                    float y = (float)ran.Next(15, 30) / 10;
                                    float z = (float)ran.Next(-30, 0) / 10;

                                    go.transform.localPosition = new Vector3(x, y, z);
                                    go.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                                    // Animals and characters are also doubled in size.
                                    if (type == SceneNodeType.Animal || type== SceneNodeType.Character)
                                    {
                                        go.transform.localScale = new Vector3(2, 2, 2);
                                    }
                                }
                            }

                            loadResult.ob = go;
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

                        operation.isDone = true;
                        // DlgModuleTest's OnResLoadFinish receives this LoadResult.
                        MessageHelper.BroadcastMsg("ResLoadFinish", new object[] { loadResult });
                    }, null, null, param);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                // RemoveCurrent drops the id at the current index, which is the one just served;
                // isDone is set so nothing polling the operation is left waiting.
                resInfo.RemoveCurrent();
                operation.isDone = true;
            }

            return operation;
        }

        /// <summary>
        /// -1 marks missing info; otherwise returns the duration stored in BaseResInfo.
        /// </summary>
        public virtual float GetDuration()
        {
            if (resInfo == null)
            {
                return -1;
            }
            
            return this.resInfo.duration;
        }

        public virtual void Destroy()
        {
            // Does nothing until a scene node has been created; delete errors are logged, not
            // thrown.
            if (this.curScene != null && !string.IsNullOrEmpty(sceneNodeId))
            {
                try
                {
                    curScene.DeleteSceneNode(sceneNodeId);
                    Debug.Log("DeleteSceneNode sceneNodeId:" + sceneNodeId);
                }
                catch (Exception)
                {
                    Debug.LogError("DeleteSceneNode Failed sceneNodeId:" + sceneNodeId);
                }
            }
        }
    }
}
