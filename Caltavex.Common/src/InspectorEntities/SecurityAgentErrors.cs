using System;

namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The result code of a security agent request. A <see cref="SimonErrors"/> result of the
    /// port and device controller converts to it unchanged.
    /// </summary>
    [Serializable]
    public struct SecurityAgentErrors : IEquatable<SecurityAgentErrors>
    {
        /// <summary>The request succeeded.</summary>
        public static readonly SecurityAgentErrors NO_ERROR = new SecurityAgentErrors(0);

        private readonly int code_;

        /// <summary>
        /// Creates the result with the code <paramref name="code"/>; 0 is success.
        /// </summary>
        public SecurityAgentErrors(int code)
        {
            code_ = code;
        }

        /// <summary>The numeric code; 0 is success.</summary>
        public int Code
        {
            get { return code_; }
        }

        /// <summary>Takes over a controller result.</summary>
        public static implicit operator SecurityAgentErrors(SimonErrors error)
        {
            return new SecurityAgentErrors((int)error);
        }

        /// <summary>True when both results have the same code.</summary>
        public static bool operator ==(SecurityAgentErrors left, SecurityAgentErrors right)
        {
            return left.code_ == right.code_;
        }

        /// <summary>True when the results have different codes.</summary>
        public static bool operator !=(SecurityAgentErrors left, SecurityAgentErrors right)
        {
            return left.code_ != right.code_;
        }

        /// <inheritdoc/>
        public bool Equals(SecurityAgentErrors other)
        {
            return code_ == other.code_;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is SecurityAgentErrors && Equals((SecurityAgentErrors)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return code_;
        }

        /// <summary>
        /// Returns NO_ERROR, the controller's name of the code, or the code.
        /// </summary>
        public override string ToString()
        {
            if (code_ == 0)
            {
                return "NO_ERROR";
            }
            return Enum.IsDefined(typeof(SimonErrors), code_) ? ((SimonErrors)code_).ToString() : code_.ToString();
        }
    }
}
