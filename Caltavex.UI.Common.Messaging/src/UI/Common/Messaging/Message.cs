using System;
using System.Runtime.Serialization.Formatters.Binary;
using Caltavex.Common.Agent.Interfaces;
using System.Threading;

namespace Caltavex.UI.Common.Messaging
{
	/// <summary>
	/// Contains xml data represented by specific message template and its context.
	/// </summary>
	[Serializable]
	public class Message
	{
		#region Class Attributes

		private readonly Guid id_;									// Message identifier
		private readonly DateTime creationDate_;					// Date of creation
		private MessageContext context_;							// Specific context values
        private readonly object additionalData_;                        // Additional message data   
		
		#endregion

        #region Class members
        /// <summary>
        /// A wait handle cannot be serialized, so a deserialized copy has this field null and
        /// WaitUntilHandled and SetHandled would throw on it.
        /// </summary>
        [NonSerialized]
		private AutoResetEvent handledEvent_;

		#endregion


		#region Constructors

		/// <summary>
		/// Creates an instance of the <c>Message</c> class.
		/// </summary>
		public Message(MessageContext context) : this(context, null)
		{
		}

        /// <summary>
        /// Creates an instance of the <c>Message</c> class.
        /// </summary>
        public Message(MessageContext context, object additionalData)
        {
			if ( context == null )
			{
				throw ( new ArgumentNullException("context") );
			}

            id_ = Guid.NewGuid();
            creationDate_ = DateTime.Now;
            context_ = context;
            additionalData_ = additionalData;
			// Starts non-signalled. A single SetHandled releases exactly one waiter and then
			// resets automatically, and a Set made before the wait is not lost.
			handledEvent_ = new AutoResetEvent( false );
        }

		#endregion

		#region Public Properties

		public Guid Id
		{
			get { return id_; }
		}

		public DateTime CreationDate
		{
			get { return creationDate_; }
		}

		public object AdditionalData
		{
            get { return additionalData_; }
		}

		/// <summary>
		/// Contextual Data, i.e Device Name, Device Type etc.
		/// </summary>
		public MessageContext Context
		{
			get { return context_; }
		}

		/// <summary>
		/// Indexer that retrieves or sets a specific context item
		/// </summary>
		public object this[string contextItemKey]
		{
			get
			{
				// Reads and writes go straight to the shared context, so changes are visible to
				// everyone holding the same MessageContext.
				return context_[contextItemKey];
			}
			set
			{
				context_[contextItemKey] = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns a value indicating whether the context contains the specified item.
		/// </summary>
		/// <param name="contextItemKey">The item identifier to search in the context.</param>
		/// <returns>True if the context contains the specified item, otherwise false</returns>
		public bool ContainsItem( string contextItemKey )
		{
			return ( context_.ContainsKey( contextItemKey ) );
		}

		/// <summary>
		/// This method is called from the Scope side, in order to block the call, until
		/// the message is done displaing.
		/// </summary>
		public void WaitUntilHandled()
		{
			// Blocks with no timeout, so the calling side hangs until SetHandled is called on this
			// same instance.
			handledEvent_.WaitOne();
		}

		/// <summary>
		/// This method is called from the Master side, in order to set that the message is done displaying.
		/// </summary>
		public void SetHandled()
		{
			handledEvent_.Set();
		}

		#endregion
	}
}
