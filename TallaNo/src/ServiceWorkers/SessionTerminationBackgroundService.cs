using Database;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;

namespace TallaNo.ServiceWorkers
{
    /// <summary>
    /// Background service that automatically terminates all user sessions (logs them out)
    /// at midnight UTC every day. This is a global operation that doesn't depend on
    /// individual timeout settings or last access time.
    /// </summary>
    public class SessionTerminationBackgroundService : IHostedService, IDisposable
    {
        private readonly ILogger<SessionTerminationBackgroundService> _logger;
        private Timer? _timer;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly TimeProvider _timeProvider;
        private bool _isProcessing = false;

        public SessionTerminationBackgroundService(
            IServiceScopeFactory serviceScopeFactory,
            ILogger<SessionTerminationBackgroundService> logger,
            TimeProvider timeProvider)
        {
            _serviceScopeFactory = serviceScopeFactory;
            _logger = logger;
            _timeProvider = timeProvider;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Session Termination Background Service is starting.");

            // Start timer immediately to check every minute for midnight UTC
            _timer = new Timer(TerminateSessionsAtMidnightUtc, null, TimeSpan.Zero, TimeSpan.FromMinutes(1));

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Session Termination Background Service is stopping.");

            _timer?.Change(Timeout.Infinite, 0);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }

        /// <summary>
        /// Terminates all user sessions at midnight UTC every day.
        /// This is a global session reset that logs out all users.
        /// </summary>
        private async void TerminateSessionsAtMidnightUtc(object? state)
        {
            if (_isProcessing)
                return;

            try
            {
                var now = _timeProvider.GetUtcNow().UtcDateTime;
                
                // Check if it's time to run (midnight UTC, within the first minute)
                // This ensures it only runs once per day at midnight UTC
                if (now.Hour != 0 || now.Minute >= 1)
                    return;

                _isProcessing = true;
                _logger.LogInformation("Starting global session termination at midnight UTC: {Now}", now);

                using var scope = _serviceScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

                // Reset LastSessionResetDate for all parent users
                // Only parent users are reset since LastSessionResetDate is stored at the parent level
                // Child users inherit their parent's reset status
                var resetCount = await dbContext.Users
                    .Where(u => string.IsNullOrEmpty(u.ParentId) && u.LastSessionResetDate != null)
                    .ExecuteUpdateAsync(setters => setters.SetProperty(u => u.LastSessionResetDate, now));

                _logger.LogInformation(
                    "Terminated sessions at midnight UTC for {ParentCount} parent users (reset at {ResetUtcDate}).",
                    resetCount,
                    now);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while terminating sessions at midnight UTC.");
            }
            finally
            {
                _isProcessing = false;
            }
        }
    }
}
