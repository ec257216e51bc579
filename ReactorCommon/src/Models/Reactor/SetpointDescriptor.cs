/*
 * Names a setpoint command both for JSON and for display.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.Models.Reactor
{
	public class SetpointDescriptor
	{
		public string JsonKey { get; set; }
		public string SetpointName { get; set; }

		public void SetValue()
		{
		}

		public void SetValue(SetpointCommand setpointCommand)
		{
			// JsonKey is the enum member's name, and SetpointName is its localized text.
			JsonKey = setpointCommand.ToString();
			SetpointName = setpointCommand.ToLocalizedString();
		}
	}
}
