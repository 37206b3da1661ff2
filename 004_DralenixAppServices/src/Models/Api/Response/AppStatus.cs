/*
 * Response body pairing a status message with its creation time.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class AppStatus
    {
      
      public string StatusMessage { get; set; }
      public DateTime Created { get; set; }
    }
}
