namespace Messages.DataContracts.Enums
{
	/// <summary>
	/// Byte-backed with implicit values, so None is zero and reordering members changes stored
	/// numbers.
	/// </summary>
	public enum IssueApprovalState : byte
	{
		None,
		Approval,
		Discard,
		NotExist,
		AutoApproval,

		/// <summary>
		/// The states the stores' revisions add.
		/// </summary>
		Pending = 5,
		New,
		Mitigated,
	}
}
