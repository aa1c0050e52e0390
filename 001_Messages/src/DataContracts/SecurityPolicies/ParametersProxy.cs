/*
 * Holds one optional string payload in a sealed, settable data-contract class; it defaults to
 * null.
 */
namespace Messages.DataContracts.SecurityPolicies
{
	public sealed class ParametersProxy 
	{
		public string? Payload { get; set; }
	}
}
