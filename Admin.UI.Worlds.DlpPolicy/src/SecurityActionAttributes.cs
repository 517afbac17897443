using System;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// What the console knows of a security action: its weight, higher for a more restrictive
    /// action, in the agent's order (deny, then ask or encrypt, then notify, then allow).
    /// </summary>
    internal class SecurityActionAttributes
    {
        private SecurityActionAttributes(int weight)
        {
            Weight = weight;
        }

        /// <summary>The weight: 3 deny, 2 ask the user or encrypt, 1 notify or audit, 0 any other.</summary>
        public int Weight { get; private set; }

        /// <summary>The attributes of an action.</summary>
        public static SecurityActionAttributes Get(SecurityActions action)
        {
            switch (action)
            {
                case SecurityActions.Block:
                case SecurityActions.Deny:
                case SecurityActions.PopUpDenied:
                case SecurityActions.Forbidden:
                case SecurityActions.NoAccess:
                case SecurityActions.Quarantine:
                    return new SecurityActionAttributes(3);
                case SecurityActions.AskUser:
                case SecurityActions.PopUpApprove:
                case SecurityActions.Encrypt:
                case SecurityActions.DLPForceEncrypt:
                case SecurityActions.EncryptFile:
                    return new SecurityActionAttributes(2);
                case SecurityActions.PopUpNotify:
                case SecurityActions.ReportUsingPopup:
                case SecurityActions.Audit:
                    return new SecurityActionAttributes(1);
                default:
                    return new SecurityActionAttributes(0);
            }
        }
    }
}
