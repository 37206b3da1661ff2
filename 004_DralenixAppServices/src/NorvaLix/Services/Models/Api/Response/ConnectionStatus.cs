namespace NorvaLix.Services.Models.Api.Response
{
    /// <summary>
    /// Numbered 0 to 4 in declaration order, matching the Dralenix ConnectionStatus. Reordering
    /// either enum breaks that match.
    /// </summary>
    public enum ConnectionStatus
        {
        /// <summary>
        /// The request is accepted and the connection been approved
        /// </summary>		
        Approved,
        /// <summary>
        /// No connection been made
        /// </summary>
        False,
        /// <summary>
        /// Waiting for confirmation
        /// </summary>
        Waiting,
        /// <summary>
        /// No result from requested request
        /// </summary>
        NotConfirmed,
        /// <summary>
        /// request rejected
        /// </summary>
        Rejected,
    }
}
