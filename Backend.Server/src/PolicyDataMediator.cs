/*
 * Declares a void callback type that receives one policy identifier.
 */
namespace Caltavex
{
	/// <summary>
	/// The identifier is typed as object, so handlers must cast it themselves.
	/// </summary>
	public delegate void PolicyChangedHandler(object policyId);
}
