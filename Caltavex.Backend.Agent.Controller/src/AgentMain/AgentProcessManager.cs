/*
 * Carries the data for three kinds of event: a run error string, the details of an unexpected
 * exit, and a message callback that passes a message context with an interactive flag. Each value
 * is set once in its constructor and exposed read-only, except the returned message context.
 */
namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public class SimonRunErrorEventArgs
	{
		private string error_;

		public SimonRunErrorEventArgs(string error)
		{
			this.error_ = error;
		}

		public string Error
		{
			get
			{
				return this.error_;
			}
		}
	}

    public class SimonExitedUnexpectedlyEventArgs
	{
		private string details_;

		public SimonExitedUnexpectedlyEventArgs(string details)
		{
			this.details_ = details;
		}

		public string Details
		{
			get
			{
				return this.details_;
			}
		}
	}

    public class SimonMessageCallbackEventArgs
    {
        private Caltavex.Common.Agent.Interfaces.MessageContext msgContext_;
        private bool interactive_;
        private Caltavex.Common.Agent.Interfaces.MessageContext returnedMessageContext_;
        public SimonMessageCallbackEventArgs(Caltavex.Common.Agent.Interfaces.MessageContext msgContext, bool interactive)
        {
            this.msgContext_ = msgContext;
            this.interactive_ = interactive;
        }

        public Caltavex.Common.Agent.Interfaces.MessageContext MessageContext
        {
            get
            {
                return this.msgContext_;
            }
        }

        public bool Interactive
        {
            get
            {
                return this.interactive_;
            }
        }

        /// <summary>
        /// The only writable member in these types. It stays null until something assigns it, so
        /// anyone reading it must handle null.
        /// </summary>
        public Caltavex.Common.Agent.Interfaces.MessageContext ReturnedMessageContext
        {
            get
            {
                return this.returnedMessageContext_;
            }

            set
            {
                this.returnedMessageContext_ = value;
            }
        }
    }
}
