/*
 * Synchronous contract for a store of assistant tips and their statistics, obtained per branch
 * through IGlobalRepository.GetAssistantTipsStorage. Tips are read whole or by issue hashes, added
 * or upserted in batches, removed by type, and updated by state or issue status.
 */
using System.Collections.Generic;
using Messages.DataContracts.AssistantTips;

namespace Repository.Common;

public interface IAssistantTipsStorage
{
    IReadOnlyCollection<AssistantTip> GetAssistantTips();
    IReadOnlyCollection<AssistantTip> GetAssistantTipsWithIssue(IEnumerable<string> issueHashes);
    void AddAssistantTips(IReadOnlyCollection<AssistantTip> tips);
    void UpsertAssistantTips(IReadOnlyCollection<AssistantTip> tips);
    void RemoveTip(AssistantTipType type);
    int UpdateIssueTipStatuses(AssistantTipIssueStatus state, IReadOnlyCollection<string> issueHashes);
    int UpdateAssistantTipState(System.Guid tipId, AssistantTipState state);
    AssistantStatistics GetAssistantStatistics();
    void UpsertAssistantStatistics(AssistantStatistics statistics);
}
