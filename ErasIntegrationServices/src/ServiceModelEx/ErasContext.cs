using System.Runtime.Serialization;

using Wave.Eras.Data;


namespace ServiceModelEx
{
    /// <summary>
    /// A DataContract that transports an ErasServiceHeader as a SOAP header.
    /// </summary>
    [DataContract]
    public class ErasContext
    {
        /// <summary>
        /// Stores some data to be later retrieved by the opposite side.
        /// Storing an object assumes the opposite side holds an assembly that has a type corresponding to the object's type
        /// </summary>
        [DataMember]
        public readonly ErasServiceHeader Value;
        /// <summary>
        /// Public mutable statics: reassigning either changes the header name for every later
        /// request in the process.
        /// </summary>
        public static string TypeName;
        public static string TypeNamespace;

        /// <summary>
        /// Static constructor to initialize the SOAP header type members
        /// </summary>
        static ErasContext()
        {
            // Ties the namespace to the full CLR name of ErasServiceHeader, so renaming or moving
            // that type changes the wire namespace and the receiver no longer matches it.
            TypeNamespace = "net.clr:" + typeof(ErasServiceHeader).FullName;
            TypeName = "GenericContext";
        }

        /// <summary>
        /// Initializes the context with a value
        /// </summary>
        /// <param name="value">A value to store in the context</param>
        public ErasContext(ErasServiceHeader value)
        {
            // Stored by reference; later changes to the header object show up in the next
            // serialized request.
            Value = value;
        }

        /// <summary>
        /// Empty constructor to use for deserialization purposes
        /// </summary>
        public ErasContext() : this(null) { }
    }
}
