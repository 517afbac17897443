/*
 * Interfaces for pages driven by next, back and cancel buttons, plus a configuration validator
 * that exposes a message, and an internal step that raises navigation events around a wrapped
 * inner step.
 */
using System;
using System.Windows.Forms;
using Caltavex.Utils.Trace;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex
{
    public interface IUpgradeValidator
    {
        bool Validate(Utils.Config.IConfiguration dbConfig);
        string MessageString
        {
            get;
        }
    }

    public interface IStep
    {
        void Init(LayoutXPButton next, LayoutXPButton back, LayoutXPButton cancel);
        void Activate();
        bool ValidateBeforeMovingNext();
        void BeforeExit();

        int Result { get; }

        string StepUniqueName { get;}

        System.Windows.Forms.Control StepControl { get;}

        string Title { get;}

        Tracer Tracer
        {
            get;
            set;
        }
    }

    internal interface IFrameworkStep: IStep
    {
        event EventHandler OnNext;
        event EventHandler OnBack;
        /// <summary>
        /// Set-only, so the inner step can be assigned but not read back through this interface.
        /// </summary>
        IStep InnerStep { set;}
    }
}
