/*
 * Reactor details for display, filled from a stored ReactorModel, from loose values, or from an
 * API details response. Each constructor sets only some properties. The first two leave Id, the
 * company fields, AccessLevel and Status at their defaults, while the response constructor leaves
 * HasUserControl false. NoAccess and IsCompanyReactor are computed from AccessLevel and Status on
 * each read.
 */
using Reactor.Common.Enums;
using Reactor.Common.Models.Api.Reactors;

namespace Reactor.Common.Models.Reactor
{
    public class ReactorDetailsModel
    {
        public ReactorDetailsModel()
        {
        }

        /// <summary>
        /// Name and Model come from DeviceDataModel, which ReactorModel's constructor creates, so
        /// it is non-null unless it was replaced.
        /// </summary>
        public ReactorDetailsModel(ReactorModel reactorDbModel)
        {
            Imei = reactorDbModel.IMEI;
            Key = reactorDbModel.DeviceKey;
            Name = reactorDbModel.DeviceDataModel.SystemName;
            Model = reactorDbModel.DeviceDataModel.SystemType;
            HasUserControl = reactorDbModel.HasUserControl;
        }

        public ReactorDetailsModel(string imei, string key, string name, string model, bool hasUserControl)
        {
            Imei = imei;
            Key = key;
            Name = name;
            Model = model;
            HasUserControl = hasUserControl;
        }

        public ReactorDetailsModel(ReactorDetailsResponseModel reactorDetailsResponseModel)
        {
            Id = reactorDetailsResponseModel.Id;
            Name = reactorDetailsResponseModel.Name;
            Model = reactorDetailsResponseModel.Model;
            Imei = reactorDetailsResponseModel.Imei;
            Key = reactorDetailsResponseModel.Key;
            CompanyId = reactorDetailsResponseModel.CompanyId;
            CompanyName = reactorDetailsResponseModel.CompanyName;
            AccessLevel = reactorDetailsResponseModel.AccessLevel;
            Status = reactorDetailsResponseModel.Status;
        }

        public string Id { get; set; }
        
        public string Name { get; set; }
        
        public string Model { get; set; }

        public string Imei { get; set; }
        
        public string Key { get; set; }
        
        public string CompanyId { get; set; }
        
        public string CompanyName { get; set; }
        
        public AccessLevelReactorType AccessLevel { get; set; }
        
        public AssignmentReactorStatus Status { get; set; }

        public bool HasUserControl { get; set; }
        /// <summary>
        /// Both conditions must hold. A reactor with NoAccess level whose status is not Assigned
        /// gives false.
        /// </summary>
        public bool NoAccess => AccessLevel == AccessLevelReactorType.NoAccess && Status == AssignmentReactorStatus.Assigned;
        public bool IsCompanyReactor => Status == AssignmentReactorStatus.Assigned;
    }
}
