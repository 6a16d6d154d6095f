/*
 * Scopes whether collation validation runs on the current thread. Each instance pushes its flag
 * onto a per-thread stack when constructed and removes itself on Dispose. DoCheck reports the flag
 * of the innermost live instance, or true when there is none, so nesting follows using blocks.
 */
using System;
using System.Collections.Generic;

namespace Cydemex.TalroZa.Validation
{
    public class CollationCheck : IDisposable
    {

        /// <summary>
        /// Makes the static NestedInstancesStack threadlocal
        /// </summary>
        [ThreadStatic()]
        private static Stack<KeyValuePair<CollationCheck, bool>> instances;

        bool isDisposed;

        private bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
            set
            {
                isDisposed = value;
            }
        }

        private static Stack<KeyValuePair<CollationCheck, bool>> NestedInstancesStack
        {
            get
            {
                // lazy instantiation of instances
                if (instances == null)
                {
                    instances = new Stack<KeyValuePair<CollationCheck, bool>>();
                }
                return instances;
            }
        }

        public CollationCheck(bool doCheck)
        {
            NestedInstancesStack.Push(new KeyValuePair<CollationCheck, bool>(this, doCheck));
        }

        /// <summary>
        /// Inside using (new CollationCheck(false)), DoCheck is false. A nested
        /// CollationCheck(true) makes it true, and disposing that inner one makes it false again.
        /// </summary>
        public static bool DoCheck
        {
            get
            {
                //always default to true
                bool ret = true;
                if (instances != null && instances.Count > 0)
                {
                    ret = NestedInstancesStack.Peek().Value;
                }
                return ret;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            DisposeDependent(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeDependent(bool disposing)
        {
            if (!this.IsDisposed)
            {
                //remove this collcheck instance from our internal stack
                if (disposing && instances != null)
                {
                    //if we are disposing, we assume correct usage with a using-block, that is we are the top object on the stack
                    while (NestedInstancesStack.Count > 0)
                    {
                        // Pops until this instance is removed, so instances pushed after it and
                        // not yet disposed are dropped too. If this instance is not on the stack,
                        // the stack ends empty.
                        if (NestedInstancesStack.Pop().Key == this)
                        {
                            break;
                        }
                    }
                }
                this.IsDisposed = true;
            }
        }

        #endregion

        ~CollationCheck()
        {
            // Passes false so the finalizer leaves the stack alone. The stack is thread-static and
            // the finalizer runs on another thread, where it would see a different stack.
            DisposeDependent(false);
        }
    }
}
