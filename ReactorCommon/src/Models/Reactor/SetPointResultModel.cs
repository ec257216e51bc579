/*
 * Result of a setpoint edit: the final value and whether it changed.
 */
namespace Reactor.Common.Models.Reactor
{
	public class SetPointResultModel
	{
		public double CurrentValue { get; set; }
		public bool ValueChanged { get; set; }
	}
}
