using System.Runtime.Serialization;

namespace Wave.Eras
{
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [KnownType(typeof(ErasFatalException))]
    public class ErasException : System.Exception
    {
        public ErasException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    public class ErasFatalException : ErasException
    {
        public ErasFatalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    public class DuplicatePostponedOperationException : System.InvalidOperationException
    {
        public DuplicatePostponedOperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    public class ErasGroupPolicyException : ErasException
    {
        public ErasGroupPolicyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
