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
        /// The body blocks on the service call, so the returned task is already complete; a service
        /// exception is stored in it and rethrown when awaited.
        /// </summary>
        public async Task<ResultWithResponseModel<NationalRailModel>> Get(string stationCode)
        {
            var result = new ResultWithResponseModel<NationalRailModel>();
            Task.Run(async () => { result = await service.NationRailDepartures(stationCode); }).GetAwaiter().GetResult();
            return  result;

        }

    }


}
