using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// Runs events through a chain of processors (<see cref="IListProcessor"/>) loaded from
    /// configuration: each child element of the given tag names a processor by "name" and by
    /// "type" (a type of the assembly named by "assembly", or an assembly-qualified type name);
    /// the processor's Init gets the element's "init" child (or, without one, the element) and
    /// the shared objects.
    /// </summary>
    public abstract class BaseEventProcessor
    {
        /// <summary>The chain of processors.</summary>
        protected class ProcessorChain
        {
            private readonly List<KeyValuePair<string, IListProcessor>> processors_ = new List<KeyValuePair<string, IListProcessor>>();

            /// <summary>Appends a processor.</summary>
            public void Add(string name, IListProcessor processor)
            {
                processors_.Add(new KeyValuePair<string, IListProcessor>(name, processor));
            }

            /// <summary>The processor of the given name, or null.</summary>
            public IListProcessor Get(string name)
            {
                return processors_.Find(p => p.Key == name).Value;
            }

            /// <summary>Runs the events through the processors in order, until one returns false.</summary>
            public void Process(IList events, object info)
            {
                foreach (KeyValuePair<string, IListProcessor> processor in processors_)
                {
                    if (!processor.Value.Process(events, info))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>The tracer.</summary>
        protected readonly Tracer tracer_;

        /// <summary>The loaded processors.</summary>
        protected ProcessorChain eventProcessors_ = new ProcessorChain();

        /// <summary>Creates an processor with an empty chain.</summary>
        protected BaseEventProcessor(Tracer tracer)
        {
            tracer_ = tracer;
        }

        /// <summary>
        /// Loads the chain from the configuration, replacing the one loaded before. A processor
        /// that fails to load is traced and left out; the result is false when one failed.
        /// </summary>
        public bool Load(XmlElement config, IDictionary<string, object> arguments, string processorTag)
        {
            ProcessorChain chain = new ProcessorChain();
            bool allLoaded = true;
            foreach (XmlNode node in config.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.Name != processorTag)
                {
                    continue;
                }
                string name = XmlUtils.GetAttributeValue(element, "name", string.Empty);
                try
                {
                    string typeName = XmlUtils.GetAttributeValue(element, "type", true);
                    string assembly = element.GetAttribute("assembly");
                    Type type = assembly.Length == 0 ? Type.GetType(typeName, true) : Assembly.Load(assembly).GetType(typeName, true);
                    IListProcessor processor = (IListProcessor)Activator.CreateInstance(type);
                    processor.Init(element["init"] ?? element, arguments);
                    chain.Add(name, processor);
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to load event processor '{0}'", name);
                    allLoaded = false;
                }
            }
            eventProcessors_ = chain;
            return allLoaded;
        }

        /// <summary>The loaded processor of the given name, or null.</summary>
        public IListProcessor GetProcessor(string name)
        {
            return eventProcessors_.Get(name);
        }
    }
}
