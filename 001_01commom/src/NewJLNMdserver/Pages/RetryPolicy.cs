/*
 * SignalR reconnect schedule that backs off in three tiers and never returns null, so retrying
 * never stops.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;

namespace SingalR_Blazor.Pages
{
    public class RetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            // Integer division by 50: retries 0–49 wait 1 s, 50–249 wait 30 s, and 250 onward wait
            // 1 min.
            var count = retryContext.PreviousRetryCount / 50;

            if (count < 1)
            {
                return TimeSpan.FromSeconds(1);
            }
            else if (count < 5)
            {
                return TimeSpan.FromSeconds(30);
            }
            else
            {
                return TimeSpan.FromMinutes(1);
            }
        }
    }
}
