/*
 * Parameters for editing one setpoint in a modal: which view to show, the current value, its min
 * and max range and step, the unit label, and whether info text is enabled.
 */
using Reactor.Common.Enums;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.Models.Reactor
{
	public class SetPointParameterModel
	{
		public ModalViewType ModalViewType { get; set; }
		public double CurrentValue { get; set; }
		public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double Step { get; set; }
        public string Unit { get; set; }
		public bool EnableInfoText { get; set; }
	}
}
