/*
 * Spawns batches of scene resources described by a BaseResInfo, either once or over and over. Both
 * entry points size a batch with GetCount and create one builder per slot. When duration is zero
 * or less they instantiate the builders right away; otherwise they pass the list to
 * AsyncResLoaderMgr with a callback that destroys the batch and calls the same method again.
 * TransactionScheduler is a MonoBehaviour that drives AsyncResLoaderMgr from Unity's Update loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



namespace ResPlayerPlugin
{
    /// <summary>
    /// 场景节点处理器
    /// </summary>
    public class TransactionProcess
    {

        /// <summary>
        /// Same flow as Process, but builds ScenePlayResBuilder instances instead of
        /// BaseResBuilder.
        /// </summary>
        public static void ProcessNode(SceneMgr.Scene scene, BaseResInfo info, SceneMgr.SceneNodeType type)
        {
            if (info == null || info.GetCount() == 0)
            {

                return;
            }

            int count = GetCount(info);

            List<ScenePlayResBuilder> lstBuilder = new List<ScenePlayResBuilder>();
            for (int i = 0; i < count; i++)
            {
                ScenePlayResBuilder resBuilder = new ScenePlayResBuilder(scene, info, type);
                lstBuilder.Add(resBuilder);
            }

            // A non-positive duration spawns this batch a single time, with no callback and no
            // repeat.
            if (info.duration <= 0)
            {
                foreach (ScenePlayResBuilder resBuilder in lstBuilder)
                {
                    resBuilder.Instantiate();
                }
            }
            else
            {
                AsyncResLoaderMgr.Instance.Process<ScenePlayResBuilder>(lstBuilder, info.duration, () =>
                    {
                        foreach (ScenePlayResBuilder resBuilder in lstBuilder)
                        {
                            resBuilder.Destroy();
                        }

                        // Re-enters with the same arguments, so a fresh list of builders is
                        // created for each round the manager calls back for.
                        ProcessNode(scene, info, type);
                    }, null);
            }

        }

        /// <summary>
        /// Same flow as ProcessNode, but builds plain BaseResBuilder instances.
        /// </summary>
        public static void Process(SceneMgr.Scene scene, BaseResInfo info, SceneMgr.SceneNodeType type)
        {
            if (info == null || info.GetCount() == 0)
            {

                return;
            }

            int count = GetCount(info);

            List<BaseResBuilder> lstBuilder = new List<BaseResBuilder>();
            for (int i = 0; i < count; i++)
            {
                BaseResBuilder resBuilder = new BaseResBuilder(scene, info, type);
                lstBuilder.Add(resBuilder);
            }

            if (info.duration <= 0)
            {
                foreach (BaseResBuilder resBuilder in lstBuilder)
                {
                    resBuilder.Instantiate();
                }
            }
            else
            {
                AsyncResLoaderMgr.Instance.Process<BaseResBuilder>(lstBuilder, info.duration, () =>
                {
                    foreach (BaseResBuilder resBuilder in lstBuilder)
                    {
                        resBuilder.Destroy();
                    }

                    Process(scene, info, type);
                }, null);
            }

        }

        //获取实例的数量
        private static int GetCount(BaseResInfo info)
        {
            if (info == null)
            {
                return 0;
            }

            List<string> lstId = info.lstResId;
            int countPerInterval = info.countPerInterval;
            // A zero or negative countPerInterval is treated as one per interval.
            if (countPerInterval <= 0)
            {
                countPerInterval = 1;
            }

            // The result is the smaller of the clamped count and the number of ids: 3 per interval
            // with 2 ids gives 2, and 0 with 5 ids gives 1.
            if (lstId == null || lstId.Count == 0)
            {
                return 0;
            }
            else if (countPerInterval >= lstId.Count)
            {
                return lstId.Count;
            }
            else
            {
                return countPerInterval;
            }
        }
    }

    class TransactionScheduler : MonoBehaviour
    {

        /// <summary>
        /// Forwards each frame's Update to the shared AsyncResLoaderMgr instance.
        /// </summary>
        void Update()
        {
            AsyncResLoaderMgr.Instance.Update();
        }
    }


    public interface IAsyncOperation
    {
        bool IsDone();
        float GetProgress();
    }



}
