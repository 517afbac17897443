using System;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.DataInspection
{
    public partial class DataInspector
    {
        public partial class AgentIncidentInfo
        {
            /// <summary>
            /// The channel named by the first item's context "Channel" value; NONE when the context
            /// names none.
            /// </summary>
            public Channels Channel
            {
                get
                {
                    Context context = Incident[0].Context;
                    if (!context.Contains("Channel"))
                        return Channels.NONE;
                    return (Channels)Enum.Parse(typeof(Channels), context["Channel"][0]);
                }
            }
        }
    }
}
