/*
 * Declares registering and removing the device's push token, and fetching the notification history
 * as models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriTro.Models;

namespace BelriTro.Services
{
    /// <summary>
    /// プッシュ通知のサービス
    /// </summary>
    public interface IPushNotificationService
    {
        Task<bool?> RegistDeviceToken();
        /// <summary>
        /// Runs the given call again after a delay, by default 5000 milliseconds, up to 3 times by
        /// default.
        /// </summary>
        Task<bool?> RetryFuncUntilComplete(Func<Task<bool?>> retryFunc, int millisecondsDelay = 5000, int maxRetryCount = 3);
        Task<bool?> RemoveDeviceToken();
        Task<List<PushHistoryModel>> GetPushHistories();
    }
}
