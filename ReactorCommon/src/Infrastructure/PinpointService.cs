/*
 * Registers or updates this device as an Amazon Pinpoint endpoint. RegisterDevice first gets a
 * time from IRealTimeService and builds an UpdateEndpointRequest from the attribute model. It then
 * sets the process-wide AWS clock correction from that time and sends the request through a client
 * built on first use with Cognito credentials. Every outcome, exceptions included, comes back as a
 * PinpointNotificationResponse whose ErrorState marks success, rejection, cancellation or failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Pinpoint;
using Amazon.Pinpoint.Model;
using Amazon.Runtime;
using MvvmCross;
using MvvmCross.Logging;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.Services.Api;

namespace Reactor.Common.Infrastructure
{
    public class PinpointService : IPinpointNotificationService
    {
        /// <summary>
        /// The client and credentials are created on first access and reused for the life of the
        /// instance.
        /// </summary>
        private IAmazonPinpoint _client;
        private AWSCredentials _credentials;

        public PinpointService()
        {
        }

        private AWSCredentials Credentials => _credentials ?? (_credentials = new CognitoAWSCredentials("YOUR_COGNITO_IDENTITY_POOL_ID", AwsConstants.Region));

        private IAmazonPinpoint Client => _client ?? (_client = new AmazonPinpointClient(Credentials, AwsConstants.Region));

        public async Task<PinpointNotificationResponse> RegisterDevice(PinpointNotificationAttributesModel attributeModel, CancellationToken cancellationToken)
        {
            try
            {
                // This call is inside the try, so its failure comes back as InternalServerError,
                // and the cancellation token is not passed to it.
                var registerTime = await Mvx.IoCProvider.Resolve<IRealTimeService>().UpdateRealTimeOffset();
                // Null SystemTypes or Imei lists are sent as empty lists, and Language becomes a
                // one-item list. EffectiveDate formats the fetched time with milliseconds and no
                // zone suffix, and both Locale and Country take CountryCode.
                var request = new UpdateEndpointRequest()
                {
                    ApplicationId = "YOUR_PINPOINT_APPLICATION_ID",
                    EndpointId = attributeModel.EndpointId,
                    EndpointRequest = new EndpointRequest()
                    {
                        Attributes = new Dictionary<string, List<string>>
                        {
                            { "Language", new List<string>
                                {
                                    attributeModel.Language
                                }
                            },
                            { "SystemTypes", attributeModel.SystemTypes ?? new List<string>() },
                            { "Imei", attributeModel.Imei ?? new List<string>() }
                        },
                        ChannelType = new ChannelType(attributeModel.ChannelType),
                        OptOut = attributeModel.OptOut,
                        Address = attributeModel.RegistrationId,
                        EffectiveDate = registerTime.ToString("yyyy-MM-ddTHH:mm:ss.fff"),
                        Demographic = new EndpointDemographic()
                        {
                            AppVersion = attributeModel.Version,
                            Platform = attributeModel.Platform,
                            Locale = attributeModel.CountryCode,
                            Timezone = attributeModel.Timezone,
                            Make = attributeModel.Manufacturer,
                            Model = attributeModel.Model,
                            PlatformVersion = attributeModel.PlatformVersion
                        },
                        Location = new EndpointLocation()
                        {
                            Country = attributeModel.CountryCode
                        }
                    }
                };

                // AWSConfigs values are static, so this correction applies to every AWS client in
                // the process, not only this request.
                AWSConfigs.CorrectForClockSkew = true;
                // For example, if the fetched time is 3 s ahead of DateTime.UtcNow, the correction
                // is +3 s.
                AWSConfigs.ManualClockCorrection = registerTime - DateTime.UtcNow;

                var createEndpointResponse = await Client.UpdateEndpointAsync(request, cancellationToken);
                if (createEndpointResponse != null)
                {
                    // Only 202 Accepted counts as success; any other status is logged and mapped
                    // to NotFound with the body's message.
                    if (createEndpointResponse.HttpStatusCode == HttpStatusCode.Accepted)
                    {
                        return new PinpointNotificationResponse
                        {
                            StatusCode = ErrorState.Success,
                            Message = createEndpointResponse.MessageBody.Message
                        };
                    }

                    Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => $"createEndpointResponse, {ErrorState.NotFound}");

                    return new PinpointNotificationResponse { StatusCode = ErrorState.NotFound, Message = createEndpointResponse.MessageBody.Message };
                }

                // A null response gives NotFound with no message.
                return new PinpointNotificationResponse { StatusCode = ErrorState.NotFound };
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is caught before the general handler, so it maps to TokenCancel.
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => $"createEndpointResponse, {ex.Message}");
                return new PinpointNotificationResponse { Message = "Cancelled", StatusCode = ErrorState.TokenCancel };
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Log(MvxLogLevel.Error, () => $"createEndpointResponse, {ex.Message}");
                // Any other exception's message is returned to the caller.
                return new PinpointNotificationResponse { Message = ex.Message, StatusCode = ErrorState.InternalServerError };
            }
        }
    }
}
