/*
 * Posts a user-to-device ownership record to a cloud function. When both ids are present, it
 * builds a JSON body with the two ids and the current time, once as a local round-trip string and
 * once as UTC. It sends the body with FunctionsInvoker.POST and logs the outcome to Application
 * Insights. Empty ids skip the call. Exceptions raised inside the call are tracked and printed
 * instead of being rethrown.
 */
using System;
using System.Collections.Specialized;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Microsoft.ApplicationInsights.DataContracts;
using Newtonsoft.Json;

namespace VPDWX.Models
{
    public static class OwnerShipHistory
    {
        public static void SetOwnerShipHistory(string userId, string deviceId)
        {
            // Returns without any call or log entry when either id is null or empty.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(deviceId))
            {
                return;
            }

            try
            {
                ApplicationInsightsTelemetry.TrackEvent("Method called : SetOwnershipHistory()");
                string functionKey = FunctionsInvoker.KEY_DwindexFunctions;

                // The header collection is sent empty.
                NameValueCollection heaader = new NameValueCollection();
                var ad = new
                {
                    UserId = userId,
                    DeviceId = deviceId,
                    Timestamp = DateTime.Now.ToString("o"),
                    TimestampUtc = DateTime.UtcNow
                };
                // The anonymous object's property names become the JSON field names, indented.
                string contents = JsonConvert.SerializeObject(ad, Formatting.Indented);

                ApplicationInsightsTelemetry.TrackTrace("Calling SetOwnershipHistory Azure function", SeverityLevel.Information);
                var azureResponse = FunctionsInvoker.POST(FunctionsInvoker.FUNCTION_URL_DWXINDEX, "SetOwnershipHistory", functionKey, heaader, contents);
                // Item1 is the success flag; on failure Item2 is appended to the error trace.
                if (!azureResponse.Item1)
                {
                    ApplicationInsightsTelemetry.TrackTrace("Error : SetOwnershipHistory Azure function returns error. " + azureResponse.Item2, SeverityLevel.Error);
                }
                else
                {
                    ApplicationInsightsTelemetry.TrackTrace("Success : SetOwnershipHistory Azure function returns valid response.");
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("CompanyId", "SetOwnershipHistory Exception : " + ex.Message);
            }
        }
    }

}
