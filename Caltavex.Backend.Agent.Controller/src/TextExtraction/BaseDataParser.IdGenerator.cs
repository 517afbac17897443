using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    public abstract partial class BaseDataParser
    {
        /// <summary>
        /// Numbers the contexts of the items the parser hands out; set by the start that takes it.
        /// </summary>
        protected Context.IDGenerator idGenerator_ = null;

        /// <summary>
        /// Starts parsing; the items' contexts take their ids from the generator.
        /// </summary>
        public ExtractionResult StartParse(RawBytes data, Context baseCtx, Context.IDGenerator idGenerator)
        {
            idGenerator_ = idGenerator;
            return StartParse(data, baseCtx);
        }
    }
}
