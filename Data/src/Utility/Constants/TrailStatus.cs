namespace Data.Utility.Constants
{
    public enum TrailStatus
    {
        // When Entity accepts the refer request
        ReferralAccepted = 1,

        // When Entity rejects the refer request
        ReferralRejected = 2,

        // When there's no response from entity, i.e. waited for 21 days
        ReferralPending = 3,

        // When Request has been cancelled by Requester
        ReferralCancelled = 4,

        // When a referral is requested
        ReferralRequested = 5,

        // When Entity contacted the beneficiary
        ReferralContacted = 6,

        // When Entity couldn't reach to the beneficiary
        ReferralNonResponsiveCustomer = 7,

        // When Entity could book the service for the beneficiary
        ReferralServiceBooked = 8,

        // When Entity could not book the service for the beneficiary
        ReferralServiceNotBooked = 9,

        // When Service has been complete for the beneficiary
        ReferralServiceCompleted = 10,

        // When Service could not be completed for the beneficiary
        ReferralServiceNotCompleted = 11,

        // When Entity doesn't respond within SLA
        ReferralExpired = 12,

        /// <summary>
        /// Values 1 to 12 match BoundStatus, so a referral status can be recorded directly as a
        /// trail entry.
        /// </summary>
        ReferralVisit = 13,


        /// <summary>
        /// Appointment entries belong to the Appointment trail type.
        /// </summary>
        ReferralAppointment = 14,


        /// <summary>
        /// Customer edits belong to the CustomerAudit trail type.
        /// </summary>
        CustomerDataChanged = 15,
    }
}
