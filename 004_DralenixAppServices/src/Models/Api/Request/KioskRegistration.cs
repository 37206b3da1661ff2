/*
 * Request bodies for kiosk registration and for kiosk operational event reports. Each event type
 * extends KioskOperational, so it carries the kiosk name and user id plus a timestamp. The
 * printer-queue error adds notes, and the authorised payment-screen error adds a transaction
 * reference.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Request
{
    public class KioskRegistration
    {
        public string Name { get; set; }
    }

    public class KioskOperational
    {
        public string Name { get; set; }

        public string UserId { get; set; }

    }

    public class KioskRestart : KioskOperational
    {
        public DateTime RestartDate { get; set; }
    }

    public class KioskLoadingError : KioskOperational
    {
        public DateTime ErrorDate { get; set; }
    }

    public class KioskPrinterQueueError : KioskOperational
    {
        public DateTime ErrorDate { get; set; }

        public string Notes { get; set; }
    }

    public class KioskPaymentScreenError : KioskOperational
    {
        public DateTime ErrorDate { get; set; }
    }

    public class KioskPaymentScreenErrorAuthorised : KioskPaymentScreenError
    {
        public string TransactionRef { get; set; }
    }
}
