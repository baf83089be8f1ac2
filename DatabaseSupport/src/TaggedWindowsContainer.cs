/*
 * Maps tag strings to window handles. AddItem goes through Dictionary.Add, so adding a tag twice
 * throws. FindItem returns IntPtr.Zero for an unknown tag instead of throwing, so callers compare
 * the result with zero.
 */
using System;
using System.Collections.Generic;

namespace DatabaseSupport
{
    public class TaggedWindowsContainer : Dictionary<string,IntPtr>, IDisposable
    {
        public TaggedWindowsContainer()
            : base()
        {
        }

        private void Cleanup()
        {
        }

        public void AddItem(string strTag, IntPtr handle)
        {
            Add(strTag, handle);
        }
        public IntPtr FindItem(string strName)
        {
            IntPtr handle = IntPtr.Zero;
            // This check comes first because the indexer throws KeyNotFoundException when the key
            // is missing.
            if ( ContainsKey(strName) )
            {
                handle = this[strName];
            }
            return handle;
        }
        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Cleanup();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
