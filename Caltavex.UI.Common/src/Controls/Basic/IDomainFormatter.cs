using System;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Formats the distinguished names held in a grid column for display.
    /// </summary>
    public interface IDomainFormatter : IFormatProvider, ICustomFormatter
    {
    }
}
