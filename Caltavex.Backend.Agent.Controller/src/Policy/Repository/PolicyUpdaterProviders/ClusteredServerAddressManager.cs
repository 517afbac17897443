using System;

namespace Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders
{
	/// <summary>
	/// The addresses of the management servers to try in turn, from the current one on.
	/// </summary>
	public interface IServerAddressManager
	{
		/// <summary>The address to use now.</summary>
		string CurrentAddress { get; }

		/// <summary>Moves to the next address; false when none is left.</summary>
		bool MoveNext();
	}

	/// <summary>
	/// The servers of a cluster, in the order a ';'-separated list of addresses gives them.
	/// </summary>
	public class ClusteredServerAddressManager : IServerAddressManager
	{
		private readonly string[] addresses_;
		private int current_;

		/// <summary>
		/// Takes the ';'-separated addresses; the first is current.
		/// </summary>
		public ClusteredServerAddressManager(string addresses)
		{
			addresses_ = (addresses ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			if (addresses_.Length == 0)
			{
				throw new ArgumentException("No server address", "addresses");
			}
		}

		/// <inheritdoc/>
		public string CurrentAddress
		{
			get { return addresses_[current_].Trim(); }
		}

		/// <inheritdoc/>
		public bool MoveNext()
		{
			if (current_ + 1 >= addresses_.Length)
			{
				return false;
			}
			current_++;
			return true;
		}
	}
}
