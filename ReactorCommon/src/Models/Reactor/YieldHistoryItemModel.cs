/*
 * View models for yield history rows. The base class holds cycles and dimensions along with their
 * text forms. The detail row adds nothing, while the calculation row adds an id, IMEI, date, board
 * feet, gallons, material yield and an expanded flag. Only Expanded raises change notifications;
 * the other properties are plain auto-properties.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using Reactor.Common.Interfaces;
using System;

namespace Reactor.Common.Models.Reactor
{
	public abstract class BaseYieldHistoryItemModel : MvxNotifyPropertyChanged
	{
		public long Cycles { get; set; }

		public float Height { get; set; }
		public string HeightStringValue
		{
			get
			{
				// The "0.#" format keeps at most one decimal and drops a trailing zero, so 12.34
				// gives "12.3" and 12.0 gives "12". The current culture picks the decimal
				// separator.
				return Height.ToString("0.#");
			}
		}

		public float Width { get; set; }
		public string WidthStringValue
		{
			get
			{
				return Width.ToString("0.#");
			}
		}

		public float AverageThickness { get; set; }
		public string AverageThicknessStringValue 
		{
			get
			{
				return AverageThickness.ToString("0.#");
			}
		}
	}

	public class YieldHistoryDetailModel : BaseYieldHistoryItemModel
	{
	}

	public class YieldCalculationModel : BaseYieldHistoryItemModel
	{
		private bool _expanded;

		public int Id { get; set; }

		public string IMEI { get; set; }

		public DateTimeOffset CalculationDateTime { get; set; }

		public float BoardFeet { get; set; }
		public string BoardFeetStringValue
		{
			get
			{
				return BoardFeet.ToString("0.#");
			}
		}

		public float Gallons { get; set; }
		public string GallonsStringValue
		{
			get
			{
				return Gallons.ToString("0.#");
			}
		}

		public float MaterialYield { get; set; }
		public string MaterialYieldStringValue
		{
			get
			{
				return MaterialYield.ToString("0.#");
			}
		}

		public string CalculationDateTimeString
		{
			get
			{
				var dateTimeService = Mvx.IoCProvider.Resolve<ISpecificDateTimeService>();
				// Resolves the service from the MvvmCross IoC container on each read, then formats
				// the local time with a trailing newline.
				return dateTimeService.ToSpecificTimeFormat(CalculationDateTime.ToLocalTime(), "MM.dd.yy\n");
			}
		}

		public bool Expanded
		{
			get
			{
				return _expanded;
			}
			set
			{
				// SetProperty stores the value and raises PropertyChanged, so a bound view sees
				// the row expand or collapse.
				SetProperty(ref _expanded, value);
			}
		}
	}
}
