using System;
using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services
{
    public class NationalRailService
    {
        private readonly DraleNixService service;

        public NationalRailService(DraleNixService service)
        {
            this.service = service;
        }

        /// <summary>
        /// The body awaits the service call without blocking the caller; a service
        /// exception is stored in the returned task and rethrown when awaited.
        /// </summary>
        public async Task<ResultWithResponseModel<NationalRailModel>> Get(string stationCode)
        {
            var result = new ResultWithResponseModel<NationalRailModel>();
            result = await service.NationRailDepartures(stationCode);
            return  result;

        }

    }


}
