/*
 * Assistant modes with no explicit values, so they are numbered 0 to 3 in order.
 */
namespace Messages.DataContracts.AssistantTips
{
    public enum AssistantMode
    {
        VulnerabilitiesToConfirm,
        VulnerabilitiesToDiscard,
        SimilarVulnerabilities,
        AllSuggestions,
    }
}
