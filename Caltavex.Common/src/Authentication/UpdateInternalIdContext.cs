using System;

namespace Caltavex.Common.Authentication
{
    public class UpdateInternalIdContext
    {
    }
}
