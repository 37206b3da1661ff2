/*
 * Response shapes for vehicles and driver notifications. VehiclesResponseModel lists vehicles by
 * reference and capacity, and NotificationViewModel lists messages with sender, recipient driver,
 * read state and attached downloads.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class VehiclesResponseModel
    {
        public List<Vehicle> Vehicle { get; set; }
    }

    public class Vehicle
    {
        public int Id { get; set; }
        public string VehicleRef { get; set; }
        public int Capacity { get; set; }
    }
    public class NotificationViewModel
    {
        public List<Notification> Notifications { get; set; }
    }

    public class Notification
    {
        /// <summary>
        /// Nullable, so a payload may omit it; Download.Id is nullable in the same way.
        /// </summary>
        public int? Id { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string SentByUserId { get; set; }
        public UserProfile SentByUser { get; set; }
        public string SentByUserName { get; set; }
        public string DriverUserId { get; set; }
        public UserProfile DriverUser { get; set; }
        public string DriverUserName { get; set; }
        public DateTime DbCreated { get; set; }
        /// <summary>
        /// Seen and SeenDate are separate fields, and nothing here keeps SeenDate set when Seen is
        /// true.
        /// </summary>
        public bool Seen { get; set; }
        public DateTime? SeenDate { get; set; }
        public List<Download> Downloads { get; set; }
    }

    public class Download
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string FileName { get; set; }
        public DateTime DbCreated { get; set; }
        public string UploadedBy { get; set; }
        public string UploadedById { get; set; }
        public bool Archive { get; set; }
    }
}
