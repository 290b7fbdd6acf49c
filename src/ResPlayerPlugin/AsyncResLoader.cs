/*
 * Waits for a set of operations to finish, then holds for Duration seconds before calling
 * OnFinish. Constructing it with operations registers it with AsyncResLoaderMgr, and Start arms
 * it. Each Update then polls until every operation reports done, waits Duration from that moment,
 * unregisters and calls OnFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ResPlayerPlugin
{
    class AsyncResLoader
    {
        bool mInited = false;
        bool mIsOn = false;

        // operation集合 
        List<IAsyncOperation> mLstOperation = new List<IAsyncOperation>();

        // 时长 
        public float Duration { get; set; } = 0;

        // 进度回调
        public Action<float> OnProgress = null;

        // 完成回调
        public Action OnFinish = null;

        float mTime = 0;

        /// <summary>
        /// A null or empty list leaves the loader uninitialized and unregistered, so only Start's
        /// immediate-completion path applies.
        /// </summary>
        public AsyncResLoader(List<IAsyncOperation> operations)
        {
            if(operations == null || operations.Count == 0)
            {
                return;
            }

            mLstOperation.AddRange(operations);

            mInited = true;

            AsyncResLoaderMgr.Instance.AddResLoader(this);
        }

        public void Start()
        {
            if(mLstOperation == null || mLstOperation.Count == 0)
            {
                if(OnProgress != null)
                {
                    OnProgress(1);
                }
                if(OnFinish != null)
                {
                    OnFinish();
                }
                return;
            }

            mIsOn = true;
        }

        public void Update()
        {
            if(!mInited || !mIsOn)
            {
                return;
            }

            bool isDone = true;
            foreach (var operation in mLstOperation)
            {
                isDone = isDone && operation.IsDone();
            }

            if(!isDone)
            {
                return;
            }

            // mTime marks the first update at which all operations were done; e.g. with Duration 2
            // and completion seen at time 5.0, OnFinish fires at the first update at or after 7.0.
            if(mTime <= 0)
            {
                mTime = Time.time;
            }

            float curTime = Time.time;

            if(curTime - mTime >= Duration)
            {
                AsyncResLoaderMgr.Instance.DelResLoader(this);

                if(OnFinish != null)
                {
                    OnFinish();
                }
            }
        }
    }
}
