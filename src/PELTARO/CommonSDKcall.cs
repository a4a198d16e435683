/*
 * Tracks one asynchronous SDK call so a caller can poll whether it has finished. Each constructor
 * calls the supplied function immediately and passes its own internal callback. That callback sets
 * IsDone and then forwards the result to the optional caller callback. If the function answers
 * synchronously, IsDone is already true when the constructor returns.
 */
using System;
using UnityEngine;
using System.Collections;

namespace PELTARO
{
    public class CommonSDKcall
    {
        /// <summary>
        /// Written only by the internal callbacks and never reset, so one instance covers exactly
        /// one call.
        /// </summary>
        private bool m_isDone;

        private Action<LoginSDKInfo, ResultEnum, Hashtable> callback;

        private Action<string, Hashtable> callback1;

        public CommonSDKcall(Action<Hashtable, Action<LoginSDKInfo, ResultEnum, Hashtable>> func, Hashtable para = null,
            Action<LoginSDKInfo, ResultEnum, Hashtable> cb = null)
        {
            m_isDone = false;
            callback = cb;
            func(para, InternalCallback);
        }

        public CommonSDKcall(Action<string, Action<string, Hashtable>> func, string para, Action<string, Hashtable> cb = null)
        {
            m_isDone = false;
            callback1 = cb;
            func(para, InternalCallback1);
        }

        public bool IsDone
        {
            get { return m_isDone; }
        }

        private void InternalCallback(LoginSDKInfo info, ResultEnum res, Hashtable data)
        {
            m_isDone = true;

            if (callback != null)
            {
                callback(info, res, data);
            }
        }

        private void InternalCallback1(string info, Hashtable data)
        {
            m_isDone = true;

            if (callback1 != null)
            {
                callback1(info, data);
            }
        }
    }
}
