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
		/// The names the stores' revisions give the same states, and the states they add.
		/// </summary>
		Approved = Approval,
		AutoApproved = AutoApproval,
		Rejected = Discard,
		DISCARDED = Discard,
		Pending = 5,
		New,
		Mitigated,
	}
}
