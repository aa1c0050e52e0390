namespace Utilities.Common.Reliable
{
    /// <summary>
    /// How often and how long a failed call that may pass on a second try is tried again.
    /// </summary>
    public class RetrySettings
    {
        public int MaxRetryCount { get; set; } = 3;

        public TimeSpan MaxRetryDelay { get; set; } = TimeSpan.FromSeconds(5);
    }
}
