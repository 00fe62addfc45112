using Database;
using Microsoft.EntityFrameworkCore;
using Data.Services.Contract;
using Models.DB.Users;
using System.Security.Claims;

namespace TallaNo.Middlewares
{
    /// <summary>
    /// Middleware that checks user inactivity based on LastAccessAt timestamp.
    /// Automatically logs out users who have been inactive for longer than their configured timeout.
    /// </summary>
    public class InactivityTimeoutMiddleware
    {
        private readonly RequestDelegate _next;

        public InactivityTimeoutMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context, IServiceProvider serviceProvider)
        {
            var path = context.Request.Path.Value?.ToLower() ?? "";
            
            // Skip inactivity check for authentication endpoints, public endpoints, health checks, hub connections, and notification endpoints
            if (path.Contains("/api/auth/") || 
                path.Contains("/api/public/") || 
                path.Contains("/api/profile") ||
                path.Contains("/health") ||
                path.Contains("/hub") ||
                path.Contains("/api/notifications") ||
                path.Contains("/swagger"))
            {
                await _next(context);
                return;
            }

            // Check if user is authenticated
            if (context.User.Identity?.IsAuthenticated != true)
            {
                await _next(context);
                return;
            }

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                    var jwtService = scope.ServiceProvider.GetRequiredService<IJwtService>();

                    var claim = context.User.FindFirst(ClaimTypes.NameIdentifier);
                    // Without a user to check, the request goes on below the try, so an error of a
                    // later handler is not caught here and that handler runs once.
                    if (claim == null || string.IsNullOrEmpty(claim.Value))
                    {
                        goto next;
                    }

                    var userId = claim.Value;
                    var user = await dbContext.Users
                        .Where(u => u.Id == userId)
                        .FirstOrDefaultAsync();

                    if (user == null)
                    {
                        goto next;
                    }

                    // Get parent ID - use parent's timeout settings for logout checks
                    var parentId = string.IsNullOrEmpty(user.ParentId) ? user.Id : user.ParentId;
                    var isParent = parentId == user.Id;
                    
                    User? parentUser = user;
                    if (!isParent && !string.IsNullOrEmpty(parentId))
                    {
                        // Load parent to get the parent's timeout settings
                        parentUser = await dbContext.Users
                            .Where(u => u.Id == parentId)
                            .FirstOrDefaultAsync();
                    }

                    // Use the user's own LastAccessAt for the inactivity check
                    if (user.LastAccessAt.HasValue)
                    {
                        var timeSinceLastAccess = DateTime.UtcNow - user.LastAccessAt.Value;
                        
                        // Get timeout from parent user
                        int timeoutMinutes = 0;
                        if (parentUser == null || parentUser.LogoutTimeoutType == Models.VM.LogoutTimeoutTypeEnum.Default)
                        {
                            // Default to 30 minutes if None
                            timeoutMinutes = 30;
                        }
                        else
                        {
                            int hours = int.TryParse(parentUser?.LogoutTimeoutHour, out var h) ? h : 0;
                            int minutes = int.TryParse(parentUser?.LogoutTimeoutMinute, out var m) ? m : 0;
                            timeoutMinutes = (hours * 60) + minutes;
                        }
                        
                        // Check if user has been inactive longer than timeout
                        if (timeoutMinutes > 0 && timeSinceLastAccess.TotalMinutes >= timeoutMinutes)
                        {
                            // Add token to blocklist to invalidate it
                            var authHeader = context.Request.Headers["Authorization"].ToString();
                            if (!string.IsNullOrEmpty(authHeader) && authHeader.StartsWith("Bearer "))
                            {
                                var token = authHeader.Substring("Bearer ".Length);
                                await jwtService.AddBlockList(token);
                            }
                            
                            context.Response.StatusCode = 401;
                            await context.Response.WriteAsJsonAsync(new 
                            { 
                                success = false, 
                                message = "Your session has expired due to inactivity. Please log in again." 
                            });
                            return;
                        }
                    }

                    // Update LastAccessAt on every authenticated request
                    user.LastAccessAt = DateTime.UtcNow;
                    await dbContext.SaveChangesAsync();
                }
            }
            catch
            {
                // If anything fails, just continue with the request
            }

        next:
            await _next(context);
        }
    }
}
