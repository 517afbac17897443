/*
 * Owns a native KeyView context handle. A zero handle counts as invalid, and a nonzero one is
 * released by calling ContextShutdown.
 */
using System;
using System.Runtime.InteropServices;

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    class KVContext : SafeHandle
    {
        public KVContext() : base(IntPtr.Zero, true)
        {
        }

        override protected bool ReleaseHandle()
        {
            KeyViewFilter.ContextShutdown(this.handle);

            return true;
        }

        public override bool IsInvalid
        {
            get { return IntPtr.Zero == this.handle; }
        }
    }
}
