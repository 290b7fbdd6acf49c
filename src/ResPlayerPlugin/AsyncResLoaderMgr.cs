/*
 * Runs asynchronous operations made by builders through loaders, and ticks every registered loader
 * once per Update. Process asks each builder for an operation and keeps the non-null ones.
 * CreateOperation then wraps them in one AsyncResLoader with the duration and callbacks, and
 * starts it. Update walks a copy of the list that AddResLoader adds to and DelResLoader removes
 * from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ResPlayerPlugin
{
    internal class AsyncResLoaderMgr
    {
        /// <summary>
        /// Created on the first read of Instance and reused for every later read.
        /// </summary>
        private static AsyncResLoaderMgr instance;

        private List<AsyncResLoader> mLstLoader = new List<AsyncResLoader>();

        /// <summary>
        /// A scratch list kept between calls, so Update reuses it instead of allocating a new list
        /// each time.
        /// </summary>
        private List<AsyncResLoader> mUpdateLoader = new List<AsyncResLoader>();

        public static AsyncResLoaderMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AsyncResLoaderMgr();
                }
                return instance;
            }
        }

        /// <summary>
        /// Duplicates are ignored, so a loader is ticked at most once per Update.
        /// </summary>
        public void AddResLoader(AsyncResLoader loader)
        {
            if (!this.mLstLoader.Contains(loader))
            {
                this.mLstLoader.Add(loader);
            }
        }

        public void DelResLoader(AsyncResLoader loader)
        {
            if (this.mLstLoader.Contains(loader))
            {
                this.mLstLoader.Remove(loader);
            }
        }

        public void Update()
        {
            // The list is copied first. A loader's Update may call AddResLoader or DelResLoader,
            // which change mLstLoader but not the list being walked, so no entry is skipped or
            // shifted mid-loop.
            this.mUpdateLoader.Clear();
            this.mUpdateLoader.AddRange(this.mLstLoader);
            for (int i = 0; i < this.mUpdateLoader.Count; i++)
            {
                AsyncResLoader asyncResLoader = this.mUpdateLoader[i];
                if (asyncResLoader != null)
                {
                    asyncResLoader.Update();
                }
            }
        }

        private void CreateOperation(IAsyncOperation operation, float duration, Action finishAction = null, Action<float> progressAction = null)
        {
            List<IAsyncOperation> list = new List<IAsyncOperation>();
            // A null operation gives an empty list rather than a null one.
            if (operation != null)
            {
                list.Add(operation);
            }
            this.CreateOperation(list, duration, finishAction, progressAction);
        }

        private void CreateOperation(List<IAsyncOperation> lstOperation, float duration, Action finishAction = null, Action<float> progressAction = null)
        {
            AsyncResLoader asyncResLoader = new AsyncResLoader(lstOperation);
            asyncResLoader.OnProgress = progressAction;
            asyncResLoader.OnFinish = finishAction;
            asyncResLoader.Duration = duration;
            // The loader is started here, but this method does not add it to mLstLoader.
            asyncResLoader.Start();
        }

        public void Process(BaseResBuilder resBehaviour, float duration, Action finishAction = null, Action<float> progressAction = null)
        {
            // Wraps the single builder in a one-item list; if that builder is null, the list
            // overload skips it.
            this.Process(new List<BaseResBuilder>
			{
				resBehaviour
			}, duration, finishAction, progressAction);
        }

        public void Process<T>(List<T> resBehaviour, float duration, Action finishAction = null, Action<float> progressAction = null) where T : BaseResBuilder
        {
            List<IAsyncOperation> list = new List<IAsyncOperation>();
            if (resBehaviour != null && resBehaviour.Count > 0)
            {
                for (int i = 0; i < resBehaviour.Count; i++)
                {
                    if (resBehaviour[i] != null)
                    {
                        IAsyncOperation asyncOperation = null;
                        // An exception from a builder is logged and that builder is left out, so
                        // the other builders are still processed.
                        try
                        {
                            asyncOperation = resBehaviour[i].Instantiate();
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("Res Instantiate error:" + ex.Message + " stackTrace:" + ex.StackTrace);
                        }
                        if (asyncOperation != null)
                        {
                            list.Add(asyncOperation);
                        }
                    }
                }
            }
            // Runs even when no operation was collected, passing an empty list.
            this.CreateOperation(list, duration, finishAction, progressAction);
        }
    }
}
