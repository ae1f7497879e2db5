/*
 * Pins each band edge of RetryPolicy.NextRetryDelay: 49 previous retries give 1 second, 50 and 249
 * give 30, and 250 gives 60.
 */
using Microsoft.AspNetCore.SignalR.Client;
using SingalR_Blazor.Pages;

namespace Instruction.Tests
{
    public class RetryPolicyTests
    {
        [Theory]
        [InlineData(49, 1)]
        [InlineData(50, 30)]
        [InlineData(249, 30)]
        [InlineData(250, 60)]
        public void DelayGrowsInThreeBands(long previousRetries, int seconds)
        {
            var delay = new RetryPolicy().NextRetryDelay(new RetryContext { PreviousRetryCount = previousRetries });

            Assert.Equal(TimeSpan.FromSeconds(seconds), delay);
        }
    }
}
