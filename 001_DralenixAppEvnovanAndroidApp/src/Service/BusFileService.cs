/*
 * Keeps bus services and bought tickets as JSON files on the device, through FileService and the
 * paths from FileNameHelper. The bus list is an embedded JSON array that is written to its file
 * and read back, mapped to BusService objects and optionally filtered by a search term. Tickets
 * live in two files: a per-user summary (MyTicketModel with a list of DetailModel) and a list of
 * MyTicketViewModel details shared by all users. SaveTicket upserts into the details file and then
 * mirrors the activation into the summary through UpdateSavedTickets. Reads that fail to parse
 * give back empty models, failed results or null, not exceptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Android.Locations;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api;
using Dralenix.Services;
using Dralenix.Services.Helpers;

namespace Dralenix.App.Evnovan.AndroidApp.Service
{
    public class BusFileService
    {
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public static string UserImage
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Json.NET accepts the single-quoted names and values. Each entry's five properties are
        /// the ones ConvertJsonToViewModel maps.
        /// </summary>
        public static void SaveBusServices()
        {
            string serviceJson = @"[  {    'ServiceName':'39A',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Delta Road',    'Destination':'Woking Railway Station'  },  {    'ServiceName':'39B',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Brackenwood Road',    'Destination':'Woking Railway Station'  },  {    'ServiceName':'39C',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Arthurs Bridge Road',    'Destination':'Woking Railway Station'  },  {    'ServiceName':'40',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Roundabout',    'Destination':'Woking Railway Station'  },  {    'ServiceName':'400',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Hepworth Way',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'436',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Woking Railway Station',    'Destination':'Marks And Spencers'  },  {    'ServiceName':'438',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Shepperton Station Approach',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'441',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Heathrow Central Bus Station',    'Destination':'Elmbank Avenue'  },  {    'ServiceName':'446',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Elmsleigh Bus Station',    'Destination':'Woking Railway Station'  },  {    'ServiceName':'451',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Marks And Spencers',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'458',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Cromwell Road Bus Station',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'459',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Kingfield Green',    'Destination':'Cromwell Road Bus Station'  },  {    'ServiceName':'461',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Cromwell Road Bus Station',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'461A',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Church Street',    'Destination':'Walton Railway Station'  },  {    'ServiceName':'513',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Middleton Road',    'Destination':'Cromwell Road Bus Station'  },  {    'ServiceName':'514',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Esher High School',    'Destination':'Cromwell Road Bus Station'  },  {    'ServiceName':'515',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Friary Bus Station',    'Destination':'Cromwell Road Bus Station'  },  {    'ServiceName':'515A',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Friary Bus Station',    'Destination':'Cromwell Road Bus Station'  },  {    'ServiceName':'555',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Library',    'Destination':'Heathrow Central Bus Station'  },  {    'ServiceName':'557',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Kingfield Green',    'Destination':'Heathrow Terminal 5'  },  {    'ServiceName':'564',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Stores',    'Destination':'Carlton Road No 161'  },  {    'ServiceName':'566',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Elmsleigh Bus Station',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'567',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Elmsleigh Bus Station',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'570',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Grovebarns',    'Destination':'Ashford Hospital Entrance'  },  {    'ServiceName':'571',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Halliford Close',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'572',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Cumbernauld Gardens Hail & Ride',    'Destination':'Elmsleigh Bus Station'  },  {    'ServiceName':'574',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Boundary Road Hail & Ride',    'Destination':'Tesco'  },  {    'ServiceName':'590',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Elmsleigh Bus Station',    'Destination':'Horton Road North'  },  {    'ServiceName':'637',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'The Plough',    'Destination':'Liberty Hall Road'  },  {    'ServiceName':'663',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Church Street',    'Destination':'Esher High School'  },  {    'ServiceName':'690',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Kingfield Green',    'Destination':'The Old School House'  },  {    'ServiceName':'81',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Woking Railway Station',    'Destination':'Ash Road Hail & Ride'  },  {    'ServiceName':'814',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Ansell Hall',    'Destination':'Esher High School'  },  {    'ServiceName':'SS1',    'NationalOperatorCode':'ABSU',    'OperatorShortName':'Evnovan Surrey',    'Origin':'Rectory Lane',    'Destination':'Salesian School'  }]";
            var file = FileNameHelper.BusService();
            FileService.Overwrite(file, serviceJson);
        }

        /// <summary>
        /// Writes only when the model holds at least one ticket, so an empty or null list leaves
        /// the stored file unchanged rather than clearing it. Only HasImage, Tickets and the given
        /// userId go into the new model that is written; any other property of ticketModel is
        /// dropped.
        /// </summary>
        public static void SaveTickets(MyTicketModel ticketModel, string userId)
        {
            if (ticketModel != null && ticketModel.Tickets != null && ticketModel.Tickets.Count() > 0)
            {
                var file = FileNameHelper.LocalTickets();
                FileService.Overwrite(file, JsonConvert.SerializeObject(new MyTicketModel() { HasImage = ticketModel.HasImage, Tickets = ticketModel.Tickets, UserId = userId }));
            }
        }

        /// <summary>
        /// Never returns null and never a null Tickets list. The stored model comes back only when
        /// its UserId equals userId exactly; a different user's file or a deserialization exception
        /// both give a fresh model with an empty list.
        /// </summary>
        internal static MyTicketModel LocalTickets(string userId)
        {
            var file = FileNameHelper.LocalTickets();
            var json = FileService.ReadAll(file);
            try
            {
                var result = JsonConvert.DeserializeObject<MyTicketModel>(json);
                if (result != null && result.UserId == userId)
                {
                    if (result.Tickets != null)
                    {
                        result.Tickets = result.Tickets;
                    }
                    else
                    {
                        // Gives callers such as UpdateSavedTickets a list they can search and add
                        // to.
                        result.Tickets = new List<DetailModel>();
                    }
                    return result;
                }
                else
                {
                    return new MyTicketModel()
                    {
                        Tickets = new List<DetailModel>()
                    };
                }
            }
            catch (Exception)
            {
                return new MyTicketModel()
                {
                    Tickets = new List<DetailModel>()
                };
            }            
        }

        /// <summary>
        /// Replaces the stored detail that has the same UniqueTicketId, or appends the ticket if
        /// there is none. When the details file cannot be read, a new list holding only this ticket
        /// overwrites it. The summary update runs after the details write, so the two files are
        /// updated one after the other, never atomically.
        /// </summary>
        public static void SaveTicket(MyTicketViewModel ticketModel, string userId)
        {
            if (ticketModel != null)
            {
                var previousTickets = LocalTicketDetails(userId);
                if (previousTickets == null)
                {
                    previousTickets = new List<MyTicketViewModel>();
                    previousTickets.Add(ticketModel);
                }
                else
                {
                    // The match ignores the user. Example: stored ids [A, B] and an incoming B
                    // give index 1, which is replaced; an incoming C gives -1 and is appended.
                    var previousTicketIndex = previousTickets.FindIndex(x => x.TicketDetail.UniqueTicketId == ticketModel.TicketDetail.UniqueTicketId);
                    if (previousTicketIndex >= 0)
                    {
                        previousTickets[previousTicketIndex] = ticketModel;
                    }
                    else
                    {
                        previousTickets.Add(ticketModel);
                    }
                }
                if (previousTickets != null)
                {
                    var file = FileNameHelper.LocalTicketDetails();
                    FileService.Overwrite(file, JsonConvert.SerializeObject(previousTickets));
                }
            }

            UpdateSavedTickets(ticketModel, userId);
        }

        /// <summary>
        /// Finds the summary ticket whose TicketCode equals the detail's UniqueTicketId. On a match
        /// it copies the activation and expiry dates, marks it Active and takes one from
        /// ActivationsRemaining while it is above zero: 3 becomes 2, 0 stays 0. With no match it
        /// adds a new summary ticket counted as already activated once. Any exception is swallowed,
        /// leaving the summary file as it was.
        /// </summary>
        private static void UpdateSavedTickets(MyTicketViewModel ticketModel, string userId)
        {
            try
            {
                var savedTickets = LocalTickets(userId);
                if (savedTickets != null && savedTickets.Tickets != null)
                {
                    var ticket = savedTickets.Tickets.FirstOrDefault(x => x.TicketCode == ticketModel.TicketDetail.UniqueTicketId);
                    if (ticket != null)
                    {
                        ticket.Activated = ticketModel.TicketDetail.Activated;
                        ticket.ActivatedDate = ticketModel.TicketDetail.ActivatedDate;
                        ticket.ExpiryDate = ticketModel.TicketDetail.ExpiryDate;
                        ticket.Status = TicketStatus.Active;
                        if (ticket.ActivationsRemaining > 0)
                        {
                            ticket.ActivationsRemaining--;
                        }
                    }
                    else
                    {
                        // Note the crossed names: TicketName takes TicketPriceName, TicketTypeName
                        // takes TicketName and Id takes PaymentOrderId.
                        savedTickets.Tickets.Add(new DetailModel()
                        {
                            Activated = ticketModel.TicketDetail.Activated,
                            ActivatedDate = ticketModel.TicketDetail.ActivatedDate,
                            ExpiryDate = ticketModel.TicketDetail.ExpiryDate,                            
                            Status = TicketStatus.Active,
                            ActivationsRemaining = ticketModel.TicketDetail.TicketName.Contains("10") ? 9 : 0,
                            TicketCode = ticketModel.TicketDetail.UniqueTicketId,
                            TicketName = ticketModel.TicketDetail.TicketPriceName,
                            TicketTypeName = ticketModel.TicketDetail.TicketName,
                            TicketImage = ticketModel.TicketDetail.TicketImage,
                            TicketColour = ticketModel.TicketDetail.TicketColour,
                            TicketColour2 = ticketModel.TicketDetail.TicketColour2,
                            TotalActivations = ticketModel.TicketDetail.TicketName.Contains("10") ? 10 : 1,
                            Price = ticketModel.TicketDetail.Price,
                            PurchasedDate = ticketModel.TicketDetail.PurchasedDate,
                            Id = ticketModel.TicketDetail.PaymentOrderId,
                            TicketTerms = ticketModel.TicketDetail.TicketTerms,
                            TicketId = ticketModel.TicketDetail.TicketId
                        });
                    }
                    // The list is non-empty at this point, so SaveTickets always writes the file.
                    SaveTickets(savedTickets, userId);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The userId parameter is not used, so the full list for every user comes back. Returns
        /// null when deserialization throws.
        /// </summary>
        private static List<MyTicketViewModel> LocalTicketDetails(string userId)
        {
            var file = FileNameHelper.LocalTicketDetails();
            var json = FileService.ReadAll(file);
            try
            {
                List<MyTicketViewModel> result = JsonConvert.DeserializeObject<List<MyTicketViewModel>>(json);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Requires both the ticket id and the stored TicketDetail.UserId to match. Returns null
        /// for no match, for an unreadable file, or when the search throws, for example on an entry
        /// whose TicketDetail is null.
        /// </summary>
        internal static MyTicketViewModel LocalTicketDetail(string ticketCode, string userId)
        {
            try
            {
                var previousTickets = LocalTicketDetails(userId);
                if (previousTickets != null)
                {
                    if (previousTickets != null)
                    {
                        return previousTickets.FirstOrDefault(x => x.TicketDetail.UniqueTicketId == ticketCode && x.TicketDetail.UserId == userId);
                    }
                    return null;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The term is lowercased, and a null or empty term returns the full list. The match works
        /// in both directions: the field, lowercased, contains the term, or the term contains the
        /// field in its original case. Example: "Woking 446" becomes "woking 446", which contains
        /// LineName "446" and so matches that service.
        /// </summary>
        public static ResultWithResponseModel<List<BusService>> GetBusServices(string searchTerm)
        {
            var result = GetBusServices();
            searchTerm = searchTerm?.ToLower();
            if (!string.IsNullOrEmpty(searchTerm))
            {
                result.Result = result.Result.Where(x => searchTerm.Contains(x.LineName) || x.LineName.ToLower().Contains(searchTerm) ||
                                                    searchTerm.Contains(x.Origin) || x.Origin.ToLower().Contains(searchTerm) ||
                                                    searchTerm.Contains(x.Destination) || x.Destination.ToLower().Contains(searchTerm)
                                                    ).ToList();
            }

            return result;
        }

        /// <summary>
        /// Rewrites the file from the embedded list before each read, so the result is always that
        /// list. A parse exception comes back as Success false with the exception message, and
        /// Result left unset.
        /// </summary>
        public static ResultWithResponseModel<List<BusService>> GetBusServices()
        {
            SaveBusServices();
            var file = FileNameHelper.BusService();
            var json = FileService.ReadAll(file);
            try
            {
                var result = JsonConvert.DeserializeObject<List<Api.Response.BusServiceJson.BusServiceObject>>(json);
                return new ResultWithResponseModel<List<BusService>>()
                {
                    Result = ConvertJsonToViewModel(result),
                    Success = true
                };
            }
            catch (Exception ex)
            {
                return new ResultWithResponseModel<List<BusService>>()
                {
                    Success = false,
                    Messages = new List<string>() { ex.Message }
                };
            }
        }

        private static List<BusService> ConvertJsonToViewModel(List<Api.Response.BusServiceJson.BusServiceObject> services)
        {
            // Keeps the JSON order and renames ServiceName to LineName; the other four fields map
            // one to one.
            return services.ToList().Select(x => new BusService()
            {
                LineName = x.ServiceName,
                Destination = x.Destination,
                Origin = x.Origin,
                NationalOperatorCode = x.NationalOperatorCode,
                OperatorShortName = x.OperatorShortName
            }).ToList();
        }

    }
}
