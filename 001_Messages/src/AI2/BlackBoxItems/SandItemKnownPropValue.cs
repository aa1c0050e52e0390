/*
 * Holds a fixed property value text for sandbox items, inlined as a const.
 */
namespace Messages.AI2.BlackBoxItems
{
    public static class SandItemKnownPropValue
    {
        public const string CSRF_DETAILS_HAS_HIDDEN_PARAMETERS = "has hidden parameters (possibly not vulnerable)";
    }
}
